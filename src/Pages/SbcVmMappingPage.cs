/*
 * Lets a signed-in user pick a suncenter, list its vending machines, and attach or detach SbcVm
 * devices from them. On startup it caches the unmapped SbcVm list and the suncenters, and choosing
 * a suncenter fetches that suncenter's machines through GetVmData. Each table row is driven by its
 * Sbcvmdeviceid, IsMappingView and IsUpdateing values, while the page-wide sbcVmSelected holds the
 * one device being picked in the typeahead. Mapping changes ask the browser's confirm dialog
 * first, call the service, refresh the unmapped cache and reload the rows; adding a machine
 * confirms and reloads only the rows.
 */
using QualeLix.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QualeLix.Pages
{
    /// <summary>
    /// Only authenticated users can reach the page, which is served at /sbcvmmapping.
    /// </summary>
    [Authorize]
    [Route("/sbcvmmapping")]
    public class SbcVmMappingPage : ComponentBase
    {
        [Inject]
        private ISbcVmService sbcVmService { get; set; }

        [Inject]
        private ISuncenterService suncenterService { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so the row loop and the Any check in the
        /// render code work before any suncenter is chosen.
        /// </summary>
        private List<VendingMachine> vendingMachines = new();
        /// <summary>
        /// Stays null until OnInitializedAsync finishes, and the render code treats null as still
        /// loading.
        /// </summary>
        private List<Suncenter> suncenters;
        /// <summary>
        /// Local cache that the typeahead searches, so typing does not call the service on every
        /// keystroke; it is reloaded after each mapping change.
        /// </summary>
        private List<SbcVm> sbcVmsNotMapped;
        /// <summary>
        /// One selection shared by all rows, which is why only one row may be in mapping view at a
        /// time.
        /// </summary>
        private SbcVm sbcVmSelected;

        /// <summary>
        /// Zero means no suncenter is chosen, and the table is only drawn for values above zero.
        /// </summary>
        private int selectedSuncenterId;

        private bool loadingVms;

        /// <summary>
        /// The sequence numbers passed to the builder are fixed per position in the markup, not per
        /// item, because Blazor's diffing matches elements by these numbers across renders; rows
        /// inside loops reuse the same numbers.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>SbcVm mapping</h3>");

            // Shows only the heading and a spinner until the suncenter list has loaded, and
            // returns early so nothing below touches the null list.
            if (suncenters == null)
            {
                __builder.AddMarkupContent(1, "<div class=\"spinner-border\" role=\"status\"><span class=\"sr-only\">Loading...</span></div>");
                return;
            }

            __builder.OpenElement(2, "select");
            __builder.AddAttribute(3, "class", "form-control mb-4");
            __builder.AddAttribute<Microsoft.AspNetCore.Components.ChangeEventArgs>(4, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, SelectSuncenter));
            __builder.OpenElement(5, "option");
            // The placeholder's value "0" converts to 0 in SelectSuncenter, which hides the table.
            __builder.AddAttribute(6, "value", "0");
            __builder.AddContent(7, "- Select suncenter -");
            __builder.CloseElement();

            foreach (Suncenter suncenter in suncenters)
            {
                __builder.OpenElement(8, "option");
                __builder.AddAttribute(9, "value", suncenter.Id);
                __builder.AddContent(10, suncenter.Name);
                __builder.CloseElement();
            }
            __builder.CloseElement();

            // While GetVmData is awaiting the service, the table is replaced by this message and
            // the method stops here.
            if (loadingVms)
            {
                __builder.AddMarkupContent(11, "<i>Loading vms...</i>");
                return;
            }

            if (selectedSuncenterId > 0)
            {
                __builder.OpenElement(12, "table");
                __builder.AddAttribute(13, "class", "table mb-5");
                __builder.OpenElement(14, "thead");
                __builder.OpenElement(15, "tr");
                __builder.AddMarkupContent(16, "<th>Id</th>\r\n                    ");
                __builder.AddMarkupContent(17, "<th>Vending machine name</th>\r\n                    ");
                __builder.AddMarkupContent(18, "<th>Mapped SbcVm</th>\r\n                    ");
                __builder.AddMarkupContent(19, "<th>Status</th>\r\n                    ");

                __builder.OpenElement(20, "th");
                __builder.AddAttribute(21, "style", "width:220px;");

                __builder.OpenElement(22, "button");
                __builder.AddAttribute(23, "class", "btn btn-secondary btn-block");
                __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(24, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddVendingMachine));
                __builder.AddContent(25, "Add vending machine");
                __builder.CloseElement();

                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();

                __builder.AddMarkupContent(26, "\r\n            ");
                __builder.OpenElement(27, "tbody");
                foreach (VendingMachine vendingMachine in vendingMachines)
                {
                    __builder.OpenElement(28, "tr");
                    __builder.OpenElement(29, "td");
                    __builder.AddContent(30, vendingMachine.Id);
                    __builder.CloseElement();

                    __builder.AddMarkupContent(31, "\r\n                        ");
                    __builder.OpenElement(32, "td");
                    __builder.AddContent(33, vendingMachine.Name);
                    __builder.CloseElement();

                    __builder.AddMarkupContent(34, "\r\n                        ");
                    __builder.OpenElement(35, "td");

                    // A row in mapping view shows the device search box in place of the mapped
                    // device id.
                    if (vendingMachine.IsMappingView)
                    {
                        // The typeahead searches through SearchSbcVms, shows at most 100
                        // suggestions, and is two-way bound to sbcVmSelected: its ValueChanged
                        // callback writes the chosen item back to the field. Both the suggestion
                        // list and the chosen value are displayed by DeviceId.
                        __Blazor.QualeLix.Pages.SbcVmMappingPage.TypeInference.CreateBlazoredTypeahead_0<SbcVm, SbcVm>(__builder, 36, 37, SearchSbcVms, 38, 100, 39, sbcVmSelected, 40, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<SbcVm>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<SbcVm>(this, __value => this.sbcVmSelected = __value
                            , sbcVmSelected)), 41, (System.Linq.Expressions.Expression<System.Func<SbcVm>>)(() => sbcVmSelected), 42, (Microsoft.AspNetCore.Components.RenderFragment<SbcVm>)((context) => (__builder2) => {
                                __builder2.AddContent(43, context.DeviceId);
                            }
                            ), 44, (Microsoft.AspNetCore.Components.RenderFragment<SbcVm>)((context) => (__builder2) => {
                                __builder2.AddContent(45, context.DeviceId);
                            }
                            ));
                    }
                    else
                    {
                        __builder.AddContent(46, vendingMachine.Sbcvmdeviceid);
                    }

                    __builder.CloseElement();

                    __builder.AddMarkupContent(47, "\r\n                        ");
                    __builder.OpenElement(48, "td");
                    __builder.AddContent(49, vendingMachine.Status);
                    __builder.CloseElement();

                    // A row with a mapped device only offers removal, or a spinner while that
                    // removal runs.
                    if (vendingMachine.Sbcvmdeviceid != null)
                    {
                        if (!vendingMachine.IsUpdateing)
                        {
                            __builder.OpenElement(50, "td");
                            __builder.OpenElement(51, "button");
                            __builder.AddAttribute(52, "class", "btn btn-danger btn-block");
                            // The lambda captures this row's device id and machine id, so each
                            // button removes its own mapping.
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(53, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => this.RemoveMapping(vendingMachine.Sbcvmdeviceid, vendingMachine.Id)));
                            __builder.AddContent(54, "Remove mapping");
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                        else
                        {
                            __builder.AddMarkupContent(55, "<td><div class=\"spinner-grow\" role=\"status\"><span class=\"sr-only\">removing mapping...</span></div></td>");
                        }
                    }
                    else if (!vendingMachine.IsMappingView)
                    {
                        __builder.OpenElement(56, "td");
                        __builder.OpenElement(57, "button");
                        __builder.AddAttribute(58, "class", "btn btn-primary btn-block");
                        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(59, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => vendingMachine.IsMappingView = true));

                        // The button is disabled while any row is in mapping view, so two rows
                        // never share the single sbcVmSelected value at once.
                        __builder.AddAttribute(60, "disabled", vendingMachines.Any(s => s.IsMappingView));

                        __builder.AddContent(61, "Add mapping");
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                    else if (!vendingMachine.IsUpdateing)
                    {
                        __builder.OpenElement(62, "td");

                        __builder.OpenElement(63, "div");
                        __builder.AddAttribute(64, "class", "row");

                        __builder.OpenElement(65, "div");
                        __builder.AddAttribute(66, "class", "col");

                        __builder.OpenElement(67, "button");
                        __builder.AddAttribute(68, "class", "btn btn-primary btn-block my-1");
                        // Cancel only leaves mapping view; sbcVmSelected keeps whatever was
                        // picked.
                        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(69, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => vendingMachine.IsMappingView = false));
                        __builder.AddContent(70, "Cancel");
                        __builder.CloseElement();
                        __builder.CloseElement();

                        __builder.AddMarkupContent(71, "\r\n                                            ");
                        __builder.OpenElement(72, "div");
                        __builder.AddAttribute(73, "class", "col");

                        __builder.OpenElement(74, "button");
                        __builder.AddAttribute(75, "class", "btn btn-warning btn-block my-1");
                        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(76, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => this.AddMapping(vendingMachine.Id)));
                        __builder.AddContent(77, "Update");
                        __builder.CloseElement();
                        __builder.CloseElement();

                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.AddMarkupContent(78, "<td><div class=\"spinner-grow\" role=\"status\"><span class=\"sr-only\">adding mapping...</span></div></td>");
                    }

                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// The unmapped devices load before the suncenters, so by the time the suncenter list ends
        /// the spinner the search cache is already filled.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            sbcVmsNotMapped = await sbcVmService.GetAllNotConnected();
            suncenters = await suncenterService.GetAllSuncenters();
        }

        /// <summary>
        /// Clearing the rows first keeps the old suncenter's machines from showing under the new
        /// choice. The option values are numeric ids, so a pick of id 5 sets selectedSuncenterId to
        /// 5, and the placeholder sets it to 0.
        /// </summary>
        private async Task SelectSuncenter(ChangeEventArgs e)
        {
            vendingMachines.Clear();

            selectedSuncenterId = Convert.ToInt32(e.Value);
            await GetVmData();
        }

        /// <summary>
        /// Asks for confirmation, then asks the service to create a machine for the selected
        /// suncenter and reloads the rows so it appears.
        /// </summary>
        private async Task AddVendingMachine()
        {
            bool confirm = await JS.InvokeAsync<bool>("confirm", $"Add new vending machine");
            if (confirm)
            {
                await sbcVmService.AddVendingMachine(selectedSuncenterId);
                await GetVmData();
            }
        }

        /// <summary>
        /// The flag is set before the await so that the render Blazor performs while the call is
        /// pending shows the loading message. The whole list is then replaced by the service
        /// result.
        /// </summary>
        private async Task GetVmData()
        {
            loadingVms = true;
            vendingMachines = await sbcVmService.GetVendingMachines(selectedSuncenterId);
            loadingVms = false;
        }

        /// <summary>
        /// After confirmation the row is marked as updating and StateHasChanged forces a render, so
        /// its spinner shows during the service call. First throws if no row has this id.
        /// </summary>
        private async Task RemoveMapping(string deviceId, int vendingMachineId)
        {
            bool confirm = await JS.InvokeAsync<bool>("confirm", $"Remove mapping for {deviceId}");
            if (confirm)
            {
                vendingMachines.First(v => v.Id == vendingMachineId).IsUpdateing = true;
                StateHasChanged();

                // Uses the same connection update as AddMapping, but passes -1 in place of a
                // vending machine id.
                await sbcVmService.UpdateSbcVmConnection(-1, deviceId);

                // The removed device may be searchable again, so the unmapped cache is reloaded
                // before the rows.
                sbcVmsNotMapped = await sbcVmService.GetAllNotConnected();

                await GetVmData();
            }
        }

        /// <summary>
        /// Does nothing when no device has been picked in the typeahead.
        /// </summary>
        private async Task AddMapping(int vendingMachineId)
        {
            if (sbcVmSelected != null)
            {
                bool confirm = await JS.InvokeAsync<bool>("confirm", $"Add mapping for {sbcVmSelected.DeviceId}");
                if (confirm)
                {
                    vendingMachines.First(v => v.Id == vendingMachineId).IsUpdateing = true;
                    StateHasChanged();

                    await sbcVmService.UpdateSbcVmConnection(vendingMachineId, sbcVmSelected.DeviceId);

                    sbcVmsNotMapped = await sbcVmService.GetAllNotConnected();
                    // Clearing the shared selection means the next row to enter mapping view
                    // starts with an empty search box.
                    sbcVmSelected = null;

                    await GetVmData();
                }
            }
        }

        #region Search

        /// <summary>
        /// Matches case-insensitively by lowering both sides, so "ab" finds a DeviceId "XAB1". The
        /// filter runs synchronously on the cache, and Task.FromResult only wraps it in the Task
        /// the typeahead expects.
        /// </summary>
        private async Task<IEnumerable<SbcVm>> SearchSbcVms(string searchText)
        {
            return await Task.FromResult(sbcVmsNotMapped.Where(x => x.DeviceId.ToLower().Contains(searchText.ToLower())).ToList());
        }

        /// <summary>
        /// Used only to open the browser's confirm dialog, whose boolean result decides whether
        /// each action goes ahead.
        /// </summary>
        [Inject]
        private IJSRuntime JS { get; set; }

        #endregion
    }
}

namespace __Blazor.QualeLix.Pages.SbcVmMappingPage
{
    #line hidden
    internal static class TypeInference
    {
        /// <summary>
        /// Being generic lets C# infer TItem and TValue from the arguments, so the caller need not
        /// name them. Each argument comes paired with its own sequence number and is set as the
        /// typeahead parameter named beside it.
        /// </summary>
        public static void CreateBlazoredTypeahead_0<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Func<global::System.String, global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<TItem>>> __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, TValue __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg3, int __seq4, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg4, int __seq5, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg5, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment<TValue> __arg6)
        {
        // Opens a BlazoredTypeahead component at the caller's sequence number. The attributes
        // below become its parameters, and CloseComponent ends it.
        __builder.OpenComponent<global::Blazored.Typeahead.BlazoredTypeahead<TItem, TValue>>(seq);
        __builder.AddAttribute(__seq0, "SearchMethod", __arg0);
        __builder.AddAttribute(__seq1, "MaximumSuggestions", __arg1);
        __builder.AddAttribute(__seq2, "Value", __arg2);
        __builder.AddAttribute(__seq3, "ValueChanged", __arg3);
        __builder.AddAttribute(__seq4, "ValueExpression", __arg4);
        __builder.AddAttribute(__seq5, "ResultTemplate", __arg5);
        __builder.AddAttribute(__seq6, "SelectedTemplate", __arg6);
        __builder.CloseComponent();
        }
    }
}
