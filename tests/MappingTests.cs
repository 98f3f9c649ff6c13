using System.Linq;

using Bunit;
using QualeLix.Pages;
using Xunit;

namespace QualeLix.Tests
{
    public class MappingTests : AppTest
    {
        public MappingTests()
        {
            Api.Answer("GET /admin/suncenters", "SCR000", new[] { new Suncenter { Id = 1, Name = "Sunny" } })
                .Answer("GET /admin/sunbeds/1?includeNotMapped=True", "SBR000", new[]
                {
                    new Sunbed { Id = 1, Name = "Sunny", RoomNumber = 1, SbcDeviceId = "SBC-1", SunCenterId = 1 },
                    new Sunbed { Id = 2, Name = "Sunny", RoomNumber = 2, SunCenterId = 1 }
                })
                .Answer("GET /admin/sbcs/notconnected", "SBCR000", new[] { new Sbc { DeviceId = "SBC-2" }, new Sbc { DeviceId = "OTHER" } })
                .Answer("GET /admin/sbcs/SBC-1/sunbed", "SBCR000", new Sunbed { Id = 1, Name = "Sunny", SbcDeviceId = "SBC-1", SunCenterId = 1 })
                .Answer("GET /admin/sbcs/NONE/sunbed", "SBCR001")
                .Answer("POST /admin/sbcs/mapping", "SBCR000")
                .Answer("POST /admin/sbcs/mappingremove", "SBCR000")
                .Answer("GET /admin/sbcvms/notconnected", "SVR000", new[] { new SbcVm { DeviceId = "VM-2" } })
                .Answer("GET /admin/vendingmachines/1", "SVR000", new[]
                {
                    new VendingMachine { Id = 1, Name = "Drinks", Sbcvmdeviceid = "VM-1", Status = "ONLINE" },
                    new VendingMachine { Id = 2, Name = "Creams", Status = "NEW" }
                })
                .Answer("POST /admin/vendingmachines", "SVR000")
                .Answer("PUT /admin/sbcvms", "SVR000");
        }

        [Fact]
        public void SbcMappingListsAStudiosSunbedsAndFindsOneByDeviceId()
        {
            var page = OpenStudio<SbcMappingPage>("Get");
            Assert.Contains("SBC-1", page.Find("tbody tr").TextContent);

            // This is the device id search box next to the studio dropdown.
            page.Find("input.ml-5").Change("SBC-1");
            Click(page, "Find by DeviceId");
            page.WaitForAssertion(() => Assert.Single(page.FindAll("tbody tr")));

            page.Find("input.ml-5").Change("NONE");
            Click(page, "Find by DeviceId");
            // "NONE" is answered with a failure code, which must empty the table rather than keep
            // the old rows.
            page.WaitForAssertion(() => Assert.Empty(page.FindAll("tbody tr")));
            // A failed search also puts the studio dropdown back on its placeholder.
            Assert.Equal("0", page.Find("select").GetAttribute("value"));
        }

        [Fact]
        public void SbcMappingAddsAMappingThroughTheTypeaheadAndRemovesOne()
        {
            var page = OpenStudio<SbcMappingPage>("Get");

            Click(page, "Add mapping");
            page.Find(".typeahead input").Input("sbc");
            // OTHER is also not connected but must not match "sbc", so only SBC-2 is offered.
            page.WaitForAssertion(() => Assert.Equal("SBC-2", page.Find("li").TextContent));
            Assert.Single(page.FindAll("li"));
            page.Find("li").Click();
            // The dropdown back on its placeholder must not keep the changed row from reloading.
            page.Find("select").Change("0");
            Click(page, "Save");
            // Sunbed 2 is the studio's sunbed without a board, so the new mapping goes to it.
            page.WaitForAssertion(() => Assert.Contains("POST /admin/sbcs/mapping {\"deviceId\":\"SBC-2\",\"sunBedId\":2}", Api.Requests));
            // After saving, the typeahead must be gone again.
            page.WaitForAssertion(() => Assert.Empty(page.FindAll(".typeahead")));

            page.Find("select").Change("0");
            Click(page, "Remove mapping");
            // The removal targets SBC-1, the board mapped to sunbed 1.
            page.WaitForAssertion(() => Assert.Contains("POST /admin/sbcs/mappingremove {\"deviceId\":\"SBC-1\"}", Api.Requests));
            // The spinner shown while removing must go away once the call returns.
            page.WaitForAssertion(() => Assert.Empty(page.FindAll(".spinner-grow")));
        }

        [Fact]
        public void SbcVmMappingListsAStudiosMachinesAndAddsOne()
        {
            // This page loads the studio as soon as it is picked, with no Get button.
            var page = OpenStudio<SbcVmMappingPage>(null);
            Assert.Contains("VM-1", page.Find("tbody tr").TextContent);

            Click(page, "Add vending machine");
            page.WaitForAssertion(() => Assert.Contains("POST /admin/vendingmachines {\"sunCenterId\":1}", Api.Requests));
            // Adding a machine reloads the studio's list, giving a second GET.
            Assert.Equal(2, Api.Requests.Count(r => r == "GET /admin/vendingmachines/1"));
        }

        [Fact]
        public void SbcVmMappingMapsABoardThroughTheTypeaheadAndUnmapsOne()
        {
            var page = OpenStudio<SbcVmMappingPage>(null);

            Click(page, "Add mapping");
            page.Find(".typeahead input").Input("vm");
            page.WaitForElement("li").Click();
            Click(page, "Update");
            // Machine 2 is the one without a board, so VM-2 is mapped to it.
            page.WaitForAssertion(() => Assert.Contains("PUT /admin/sbcvms {\"vendingMachineId\":2,\"deviceId\":\"VM-2\"}", Api.Requests));

            Click(page, "Remove mapping");
            // Unmapping sends -1 as the machine id together with VM-1's device id.
            page.WaitForAssertion(() => Assert.Contains("PUT /admin/sbcvms {\"vendingMachineId\":-1,\"deviceId\":\"VM-1\"}", Api.Requests));
        }

        /// <summary>
        /// Renders the page, picks studio 1 (and presses getButton, where the page has one) and
        /// waits for the studio's two rows.
        /// </summary>
        private IRenderedComponent<TPage> OpenStudio<TPage>(string getButton) where TPage : class, Microsoft.AspNetCore.Components.IComponent
        {
            var page = Render<TPage>();
            // The studios load asynchronously, so studio 1 can only be picked once its option
            // exists.
            page.WaitForElement("option[value='1']");
            page.Find("select").Change("1");
            if (getButton != null)
            {
                // Passing page as IRenderedComponent<IComponent> relies on variance, which holds
                // only for reference types; hence the class constraint on TPage.
                Click(page, getButton);
            }
            // Both fixtures give a studio exactly two rows.
            page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody tr").Count));
            return page;
        }

        private static void Click(IRenderedComponent<Microsoft.AspNetCore.Components.IComponent> page, string text)
        {
            // A button may appear only after a rerender; waiting first keeps First from throwing
            // too early.
            page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), b => b.TextContent == text));
            page.FindAll("button").First(b => b.TextContent == text).Click();
        }
    }
}
