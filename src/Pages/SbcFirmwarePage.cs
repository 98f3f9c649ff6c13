/*
 * Loads every firmware once and renders them as a table. Each row has an editable description
 * input and its own Save button, and a last row adds a new firmware. Below the table, a board form
 * takes a device id, a firmware chosen from the same list and a reboot checkbox, then sends Set
 * firmware or Reload through ISbcFirmwareService. Inputs write straight into the firmware objects
 * or private fields, and nothing reaches the API until a button is clicked. AddInput and AddButton
 * wrap each control in a region, so one set of inner sequence numbers serves every call.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QualeLix.Pages
{
    /// <summary>
    /// Lists all board firmwares, edits their descriptions and adds new ones; assigns a firmware
    /// to one board or marks it to reload, with or without a reboot.
    /// </summary>
    [Authorize]
    [Route("/sbcfirmware")]
    public class SbcFirmwarePage : ComponentBase
    {
        [Inject]
        private ISbcFirmwareService sbcFirmwareService { get; set; }

        private List<SbcFirmware> firmwares;
        private string newVersionString;
        private string newDescription;
        private string newFileName;
        private string deviceId;
        /// <summary>
        /// 0 means no firmware is chosen, matching the placeholder option. The select's binder
        /// parses the chosen option's value back into this int.
        /// </summary>
        private int selectedFirmwareId;
        /// <summary>
        /// This one checkbox drives both Set firmware and Reload. It is sent as it stands and is
        /// not reset after a click.
        /// </summary>
        private bool sendRebootCommand;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>SBC firmware</h3>");
            // firmwares is null until GetAll completes in OnInitializedAsync. GetRecord also
            // yields null on a failed call or any code other than FWR000, and in that case the
            // spinner remains.
            if (firmwares == null)
            {
                __builder.AddMarkupContent(1, "<div class=\"spinner-border\" role=\"status\"><span class=\"sr-only\">Loading...</span></div>");
                return;
            }
            __builder.OpenElement(2, "table");
            __builder.AddAttribute(3, "class", "table table-striped");
            __builder.AddMarkupContent(4, "<thead><tr><th>Id</th><th>Version</th><th>Description</th><th>File name</th><th></th></tr></thead>");
            __builder.OpenElement(5, "tbody");
            // Every row reuses sequence numbers 6 to 16 and carries no key, so the diff matches
            // rows by position, not by firmware Id.
            foreach (var firmware in firmwares)
            {
                __builder.OpenElement(6, "tr");
                __builder.OpenElement(7, "td");
                __builder.AddContent(8, firmware.Id);
                __builder.CloseElement();
                __builder.OpenElement(9, "td");
                __builder.AddContent(10, firmware.VersionString);
                __builder.CloseElement();
                __builder.OpenElement(11, "td");
                // The setter changes the firmware object inside the list. The edit stays local
                // until that row's Save sends it.
                AddInput(__builder, 12, firmware.Description, __value => firmware.Description = __value);
                __builder.CloseElement();
                __builder.OpenElement(13, "td");
                __builder.AddContent(14, firmware.FileName);
                __builder.CloseElement();
                __builder.OpenElement(15, "td");
                // The lambda captures this iteration's firmware, so each Save sends its own row.
                // The answer is not checked and the list is not reloaded.
                AddButton(__builder, 16, "Save", () => sbcFirmwareService.Update(firmware));
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.OpenElement(17, "tr");
            __builder.AddMarkupContent(18, "<td></td>");
            __builder.OpenElement(19, "td");
            AddInput(__builder, 20, newVersionString, __value => newVersionString = __value);
            __builder.CloseElement();
            __builder.OpenElement(21, "td");
            AddInput(__builder, 22, newDescription, __value => newDescription = __value);
            __builder.CloseElement();
            __builder.OpenElement(23, "td");
            AddInput(__builder, 24, newFileName, __value => newFileName = __value);
            __builder.CloseElement();
            __builder.OpenElement(25, "td");
            AddButton(__builder, 26, "Add", AddFirmware);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(27, "<h4>Board</h4>");
            __builder.OpenElement(28, "div");
            __builder.AddAttribute(29, "class", "form-inline");
            AddInput(__builder, 30, deviceId, __value => deviceId = __value);
            __builder.OpenElement(31, "select");
            __builder.AddAttribute(32, "class", "form-control mx-1");
            __builder.AddAttribute(33, "value", BindConverter.FormatValue(selectedFirmwareId));
            __builder.AddAttribute(34, "onchange", EventCallback.Factory.CreateBinder<int>(this, __value => selectedFirmwareId = __value, selectedFirmwareId));
            // The placeholder's value 0 equals selectedFirmwareId's initial value, so it shows as
            // selected on the first render.
            __builder.AddMarkupContent(35, "<option value=\"0\">- Select firmware -</option>");
            foreach (var firmware in firmwares)
            {
                __builder.OpenElement(36, "option");
                // The int Id is rendered as the option's value text, and CreateBinder<int> parses
                // it back when the selection changes.
                __builder.AddAttribute(37, "value", firmware.Id);
                __builder.AddContent(38, firmware.VersionString);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.OpenElement(39, "label");
            __builder.OpenElement(40, "input");
            __builder.AddAttribute(41, "type", "checkbox");
            __builder.AddAttribute(42, "checked", BindConverter.FormatValue(sendRebootCommand));
            __builder.AddAttribute(43, "onchange", EventCallback.Factory.CreateBinder<bool>(this, __value => sendRebootCommand = __value, sendRebootCommand));
            __builder.CloseElement();
            __builder.AddContent(44, " send reboot ");
            __builder.CloseElement();
            // Both buttons read the fields at click time. No check is made here, so an empty
            // device id or firmware id 0 is sent as is, and the API's answer is not shown.
            AddButton(__builder, 45, "Set firmware", () => sbcFirmwareService.SetFirmware(deviceId, selectedFirmwareId, sendRebootCommand));
            AddButton(__builder, 46, "Reload", () => sbcFirmwareService.SetReload(deviceId, sendRebootCommand));
            __builder.CloseElement();
        }

        /// <summary>
        /// This runs once per page instance. The first render happens before the await completes,
        /// which is why BuildRenderTree handles firmwares being null.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            firmwares = await sbcFirmwareService.GetAll();
        }

        /// <summary>
        /// The three add-row fields are cleared only after Add returns, whatever code came back.
        /// The whole list is then reloaded, which replaces the firmware objects and so drops
        /// unsaved description edits in other rows.
        /// </summary>
        private async Task AddFirmware()
        {
            await sbcFirmwareService.Add(newVersionString, newDescription, newFileName);
            newVersionString = newDescription = newFileName = null;
            firmwares = await sbcFirmwareService.GetAll();
        }

        private void AddInput(RenderTreeBuilder __builder, int sequence, string value, System.Action<string> setValue)
        {
            // The region takes the caller's sequence number and restarts numbering at 0 inside it.
            // This lets the helper be called many times in one render without sequence clashes.
            __builder.OpenRegion(sequence);
            __builder.OpenElement(0, "input");
            __builder.AddAttribute(1, "class", "form-control");
            // The value is set from the caller's field on every render, so after AddFirmware nulls
            // the add-row fields those inputs show empty.
            __builder.AddAttribute(2, "value", value);
            __builder.AddAttribute(3, "onchange", EventCallback.Factory.CreateBinder<string>(this, setValue, value));
            __builder.CloseElement();
            __builder.CloseRegion();
        }

        private void AddButton(RenderTreeBuilder __builder, int sequence, string text, System.Func<Task> onClick)
        {
            __builder.OpenRegion(sequence);
            __builder.OpenElement(0, "button");
            __builder.AddAttribute(1, "class", "btn btn-primary mx-1");
            __builder.AddAttribute(2, "type", "button");
            // onClick becomes an EventCallback with this page as receiver, so the page re-renders
            // once the returned task completes.
            __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            __builder.AddContent(4, text);
            __builder.CloseElement();
            __builder.CloseRegion();
        }
    }
}
