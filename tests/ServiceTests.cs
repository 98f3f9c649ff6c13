using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace QualeLix.Tests
{
    public class ServiceTests : AppTest
    {
        private T Get<T>() => Services.GetRequiredService<T>();

        [Fact]
        public async Task SuncenterServiceSortsOrdinallyAndKeepsOnlyActiveCompanies()
        {
            Api.Answer("GET /admin/suncenters", "SCR000", new[] { new Suncenter { Name = "bronze" }, new Suncenter { Name = "Aurora" }, new Suncenter { Name = "Zeta" } })
                .Answer("GET /admin/companies", "CR000", new[]
                {
                    new Company { Name = "b", CompanyStatus = "ACTIVE" },
                    new Company { Name = "Old", CompanyStatus = "INACTIVE" },
                    new Company { Name = "Lower", CompanyStatus = "active" },
                    new Company { Name = "C", CompanyStatus = "ACTIVE" }
                });

            // Ordinal order puts capitals first: "Zeta" comes before "bronze" because 'Z' sorts
            // before 'b'.
            Assert.Equal(new[] { "Aurora", "Zeta", "bronze" }, (await Get<ISuncenterService>().GetAllSuncenters()).Select(s => s.Name));
            // Only the exact text "ACTIVE" counts, so "active" and "INACTIVE" are dropped; "C"
            // sorts before "b" ordinally.
            Assert.Equal(new[] { "C", "b" }, (await Get<ISuncenterService>().GetAllCompanies()).Select(c => c.Name));
        }

        [Fact]
        public async Task AFailureCodeGivesNull()
        {
            // Each service reads its own ...001 code as a failure and gives null.
            Api.Answer("GET /admin/suncenters", "SCR001")
                .Answer("GET /admin/sunbeds/1?includeNotMapped=False", "SBR001")
                .Answer("GET /admin/sbcfirmwares", "FWR001");

            Assert.Null(await Get<ISuncenterService>().GetAllSuncenters());
            Assert.Null(await Get<ISunbedService>().GetById(1, false));
            Assert.Null(await Get<ISbcFirmwareService>().GetAll());
        }

        [Fact]
        public async Task AnErrorStatusOpensTheRequestErrorPage()
        {
            // Nothing answers this request, so FakeApi returns 404. The service gives null and
            // opens the error page with source 1, the request source.
            Assert.Null(await Get<ISbcService>().GetAllNotConnected());
            // The reason phrase "Not Found" appears escaped in the address.
            Assert.EndsWith("/error/1/Not%20Found", Get<NavigationManager>().Uri);
        }

        [Fact]
        public async Task BoardAndVendingMachineCallsThatNoPageMakesReachTheApi()
        {
            // None of the pages call these, so they are answered only here.
            Api.Answer("GET /admin/sbcs/suncenter/1", "SBCR000", new[] { new Sbc { DeviceId = "SBC-1" } })
                .Answer("POST /admin/sbcs/reboot", "SBCR000")
                .Answer("GET /admin/itemtypeslotsvm/A1", "VMR000", new[] { new VmItemTypeSlot { RowColumn = "A1", ItemTypeId = 2 } })
                .Answer("POST /admin/itemtypeslotsvm", "VMR000")
                .Answer("GET /admin/itemtypeslotsvmremove/A1/2", "VMR000")
                .Answer("GET /admin/itemtypesvm", "VMR000", new VmItemTypes { ItemTypes = new Dictionary<int, string> { [2] = "Water" } });
            var vmService = Get<IVmService>();

            Assert.Equal("SBC-1", (await Get<ISbcService>().GetById(1)).Single().DeviceId);
            await Get<ISbcService>().Reboot("SBC-1");
            Assert.Equal(2, (await vmService.GetItemTypeSlots("A1")).Single().ItemTypeId);
            // The method names are used exactly as the service declares them.
            await vmService.AddProuctToSlot("A1", 2);
            await vmService.RemoveProuctFromSlot("A1", 2);
            Assert.Equal("Water", (await vmService.GetAvailableProducts()).ItemTypes[2]);

            Assert.Contains("POST /admin/sbcs/reboot {\"deviceId\":\"SBC-1\"}", Api.Requests);
            Assert.Contains("POST /admin/itemtypeslotsvm {\"rowcolumn\":\"A1\",\"itemTypeId\":2}", Api.Requests);
            // The removal is a GET with no body, so it is kept without a trailing space.
            Assert.Contains("GET /admin/itemtypeslotsvmremove/A1/2", Api.Requests);
        }
    }
}
