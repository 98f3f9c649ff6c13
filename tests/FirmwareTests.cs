using System.Linq;

using Bunit;
using QualeLix.Pages;
using Xunit;

namespace QualeLix.Tests
{
    public class FirmwareTests : AppTest
    {
        private readonly IRenderedComponent<SbcFirmwarePage> page;

        public FirmwareTests()
        {
            Api.Answer("GET /admin/sbcfirmwares", "FWR000", new[] { new SbcFirmware { Id = 1, VersionString = "1.0.0", Description = "First", FileName = "a.bin" } })
                .Answer("PUT /admin/sbcfirmwares", "FWR000")
                .Answer("POST /admin/sbcfirmwares", "FWR000")
                .Answer("PUT /admin/sbcs/firmware", "FWR000")
                .Answer("PUT /admin/sbcs/reload", "FWR000");
            page = Render<SbcFirmwarePage>();
            // The list loads asynchronously, so the tests start only once the first row is there.
            page.WaitForElement("tbody tr");
        }

        [Fact]
        public void ListsAllFirmwares()
        {
            // The description cell holds an input, so its text is empty and its value is checked
            // separately.
            Assert.Equal(new[] { "1", "1.0.0", "", "a.bin", "Save" }, page.Find("tbody tr").Children.Select(c => c.TextContent));
            Assert.Equal("First", page.Find("tbody tr input").GetAttribute("value"));
        }

        [Fact]
        public void SavesAnEditedDescription()
        {
            page.Find("tbody tr input").Change("Edited");
            Click("Save");
            page.WaitForAssertion(() => Assert.Contains("PUT /admin/sbcfirmwares {\"id\":1,\"versionString\":\"1.0.0\",\"description\":\"Edited\",\"fileName\":\"a.bin\"}", Api.Requests));
        }

        [Fact]
        public void AddsAFirmwareAndReloadsTheList()
        {
            // The last row is the add row; its three inputs are version, description and file
            // name, in that order.
            page.FindAll("tbody tr:last-child input")[0].Change("2.0.0");
            page.FindAll("tbody tr:last-child input")[1].Change("New");
            page.FindAll("tbody tr:last-child input")[2].Change("b.bin");
            Click("Add");
            // Two list requests: the one on first render and the reload after the add.
            page.WaitForAssertion(() => Assert.Equal(2, Api.Requests.Count(r => r == "GET /admin/sbcfirmwares")));
            // A new firmware is posted without an id.
            Assert.Contains("POST /admin/sbcfirmwares {\"versionString\":\"2.0.0\",\"description\":\"New\",\"fileName\":\"b.bin\"}", Api.Requests);
        }

        [Fact]
        public void SetsABoardsFirmwareWithAReboot()
        {
            page.Find(".form-inline input").Change("SBC-1");
            // The option value is the firmware Id.
            page.Find(".form-inline select").Change("1");
            page.Find("input[type=checkbox]").Change(true);
            Click("Set firmware");
            page.WaitForAssertion(() => Assert.Contains("PUT /admin/sbcs/firmware {\"deviceId\":\"SBC-1\",\"firmwareId\":1,\"sendRebootCommand\":true}", Api.Requests));
        }

        [Fact]
        public void MarksABoardToReloadWithoutAReboot()
        {
            page.Find(".form-inline input").Change("SBC-1");
            Click("Reload");
            // The reboot checkbox is left alone here, so the request carries false.
            page.WaitForAssertion(() => Assert.Contains("PUT /admin/sbcs/reload {\"deviceId\":\"SBC-1\",\"sendRebootCommand\":false}", Api.Requests));
        }

        private void Click(string text)
        {
            // First throws if no button has exactly this text.
            page.FindAll("button").First(b => b.TextContent == text).Click();
        }
    }
}
