/*
 * Lets a signed-in user link unlinked Sbc records to sunbeds, or remove those links, one suncenter
 * at a time. OnInitializedAsync loads the suncenter list, and the page shows only a spinner until
 * that list arrives. GetSunbeds fills the table with one suncenter's sunbeds and loads the
 * unlinked Sbc list that SearchSbcs filters for the typeahead. GetSunbedByDeviceId instead narrows
 * the table to the sunbed holding a given device ID. Per-row IsAddingMapping and IsRemovingMapping
 * flags choose each row's buttons, and AddMapping and RemoveMapping call sbcService and then
 * reload through GetSunbeds.
 */
using QualeLix;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QualeLix.Pages
{
    /// <summary>
    /// The page is served at this path and can only be opened by an authenticated user.
    /// </summary>
    [Route("/sbcsunbedmapping")]
    [Authorize]
    public class SbcMappingPage : ComponentBase
    {
        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private ISbcService sbcService { get; set; }

        [Inject]
        private ISunbedService sunbedService { get; set; }

        [Inject]
        private ISuncenterService suncenterService { get; set; }
        /// <summary>
        /// Starts empty rather than null, so the table renders with no rows before any search and
        /// GetSunbedByDeviceId can clear it.
        /// </summary>
        private List<Sunbed> sunbeds = new List<Sunbed>();

        /// <summary>
        /// Bound to the dropdown, where 0 is the placeholder option; GetSunbeds loads nothing while
        /// this is 0.
        /// </summary>
        private int selectedSuncenterId;
        /// <summary>
        /// Stays null until OnInitializedAsync finishes, and BuildRenderTree uses null as its
        /// loading signal.
        /// </summary>
        private List<Suncenter> suncenters;
        /// <summary>
        /// Filled only by GetSunbeds once a suncenter is chosen; SearchSbcs reads suggestions from
        /// this list, not from the service.
        /// </summary>
        private List<Sbc> sbcsNotMapped;
        /// <summary>
        /// One selection shared by every row, which is why only one row may be in adding mode at a
        /// time.
        /// </summary>
        private Sbc selectedSbc;
        /// <summary>
        /// These flags disable their buttons and swap in spinners while the matching handler is
        /// awaiting the service.
        /// </summary>
        private bool workingSunbeds = false;
        private bool isMapping = false;
        private string desiredDeviceId;
        private bool searchingByDeviceId = false;

        /// <summary>
        /// The integer passed first to each builder call is a sequence number Blazor uses to diff
        /// renders. Each call site keeps its own fixed number, so loop iterations reuse the same
        /// numbers.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>SBCs mapping</h3>");
            // Returning early here renders only the heading and spinner until the suncenter list
            // arrives.
            if (suncenters == null)
            {
                __builder.AddMarkupContent(1, "<div class=\"spinner-border\" role=\"status\"><span class=\"sr-only\">Loading...</span></div>");
                return;
            }
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "form-inline");
            __builder.OpenElement(4, "select");
            __builder.AddAttribute(5, "class", "form-control mr-1 mb-2");
            // Two-way binding: the int is formatted into the value attribute, and the onchange
            // binder parses the chosen option back into selectedSuncenterId.
            __builder.AddAttribute(6, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(selectedSuncenterId));
            __builder.AddAttribute<ChangeEventArgs>(7, "onchange", EventCallback.Factory.CreateBinder<int>(this, __value => selectedSuncenterId = __value, selectedSuncenterId));
            __builder.SetUpdatesAttributeName("value");
            __builder.OpenElement(8, "option");
            // Picking this option sets selectedSuncenterId to 0, which GetSunbeds treats as no
            // suncenter.
            __builder.AddAttribute(9, "value", "0");
            __builder.AddContent(10, "- Select suncenter -");
            __builder.CloseElement();
            foreach (var suncenter in suncenters)
            {
                __builder.OpenElement(11, "option");
                __builder.AddAttribute(12, "value", suncenter.Id);
                __builder.AddContent(13, suncenter.Name);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(14, "\r\n        ");
            __builder.OpenElement(15, "button");
            __builder.AddAttribute(16, "class", "btn btn-outline-secondary mb-2");
            __builder.AddAttribute(17, "type", "button");
            // Get reloads the table for whichever suncenter the dropdown holds when it is clicked.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(18, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, GetSunbeds));
            __builder.AddAttribute(19, "disabled", workingSunbeds);
            if (workingSunbeds)
            {
                __builder.AddMarkupContent(20, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>\r\n                ");
                __builder.AddMarkupContent(21, "<span>Loading ...</span>");
            }
            else
            {
                __builder.AddMarkupContent(22, "<span>Get</span>");
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(23, "\r\n        ");
            __builder.OpenElement(24, "input");
            __builder.AddAttribute(25, "class", "form-control ml-5 mb-2");
            __builder.AddAttribute(26, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(desiredDeviceId));
            // Bound to onchange, so desiredDeviceId updates when the input commits, such as on
            // blur, not on each keystroke.
            __builder.AddAttribute<ChangeEventArgs>(27, "onchange", EventCallback.Factory.CreateBinder<string>(this, __value => desiredDeviceId = __value, desiredDeviceId));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            __builder.AddMarkupContent(28, "\r\n        ");
            __builder.OpenElement(29, "button");
            __builder.AddAttribute(30, "class", "btn btn-outline-secondary ml-2 mb-2");
            __builder.AddAttribute(31, "type", "button");
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(32, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, GetSunbedByDeviceId));
            __builder.AddAttribute(33, "disabled", searchingByDeviceId);
            if (searchingByDeviceId)
            {
                __builder.AddMarkupContent(34, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>\r\n                ");
                __builder.AddMarkupContent(35, "<span>Loading ...</span>");
            }
            else
            {
                __builder.AddMarkupContent(36, "<span>Find by DeviceId</span>");
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenElement(37, "table");
            __builder.AddAttribute(38, "class", "table table-striped");
            __builder.AddMarkupContent(39, "<thead><tr><th>Suncenter</th>\r\n                <th>Rom</th>\r\n                <th>Soltype</th>\r\n                <th style=\"width:240px;\">SbcDeviceId</th>\r\n                <th style=\"width:200px;\"></th></tr></thead>\r\n        ");
            __builder.OpenElement(40, "tbody");
            // Each row shows either the typeahead or the current device ID, followed by an action
            // cell.
            foreach (var sunbed in sunbeds)
            {
                __builder.OpenElement(41, "tr");
                __builder.OpenElement(42, "td");
                __builder.AddContent(43, sunbed.Name);
                __builder.CloseElement();
                __builder.AddMarkupContent(44, "\r\n                    ");
                __builder.OpenElement(45, "td");
                __builder.AddContent(46, sunbed.RoomNumber);
                __builder.CloseElement();
                __builder.AddMarkupContent(47, "\r\n                    ");
                __builder.OpenElement(48, "td");
                __builder.AddContent(49, sunbed.SunBedTypeName);
                __builder.CloseElement();
                __builder.AddMarkupContent(50, "\r\n                    ");
                __builder.OpenElement(51, "td");
                if (sunbed.IsAddingMapping)
                {
                    // Only the row in adding mode shows the typeahead. It queries SearchSbcs,
                    // shows up to 100 suggestions, writes the pick back into selectedSbc, and
                    // displays DeviceId both in the list and as the selected value.
                    global::__Blazor.QualeLix.Pages.SbcMappingPage.TypeInference.CreateBlazoredTypeahead_0<Sbc, Sbc>(__builder, 52, 53, SearchSbcs, 54, 100, 55, selectedSbc, 56, EventCallback.Factory.Create<Sbc>(this, EventCallback.Factory.CreateInferred<Sbc>(this, __value => selectedSbc = __value, selectedSbc)), 57, (System.Linq.Expressions.Expression<Func<Sbc>>)(() => selectedSbc), 58, (Microsoft.AspNetCore.Components.RenderFragment<Sbc>)((Sbc context) => (__builder2) =>
                    {
                        __builder2.AddContent(59, context.DeviceId);
                    }), 60, (Microsoft.AspNetCore.Components.RenderFragment<Sbc>)((Sbc context) => (__builder2) =>
                    {
                        __builder2.AddContent(61, context.DeviceId);
                    }));
                }
                else
                {
                    __builder.AddContent(62, sunbed.SbcDeviceId);
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(63, "\r\n                    ");
                __builder.OpenElement(64, "td");
                // Action cell states: a row without a device ID offers the add flow, a row being
                // unlinked shows a spinner, and any other row offers removal.
                if (sunbed.SbcDeviceId == null)
                {
                    if (sunbed.IsAddingMapping)
                    {
                        if (isMapping)
                        {
                            __builder.AddMarkupContent(65, "<div class=\"spinner-grow\" role=\"status\"><span class=\"sr-only\">mapping...</span></div>");
                        }
                        else
                        {
                            __builder.OpenElement(66, "div");
                            __builder.AddAttribute(67, "class", "row");
                            __builder.OpenElement(68, "div");
                            __builder.AddAttribute(69, "class", "col");
                            __builder.OpenElement(70, "button");
                            __builder.AddAttribute(71, "class", "btn btn-primary btn-block my-1");
                            // Cancel only clears the row flag. selectedSbc keeps its value until
                            // Add mapping is clicked again.
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(72, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => sunbed.IsAddingMapping = false));
                            __builder.AddContent(73, "Cancel");
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(74, "\r\n                                        ");
                            __builder.OpenElement(75, "div");
                            __builder.AddAttribute(76, "class", "col");
                            __builder.OpenElement(77, "button");
                            __builder.AddAttribute(78, "class", "btn btn-warning btn-block my-1");
                            // The lambda captures this iteration's sunbed, since a foreach
                            // variable is fresh on each pass, so Save sends the Id of its own row.
                            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(79, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => AddMapping(sunbed.Id)));
                            __builder.AddContent(80, "Save");
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                    }
                    else
                    {
                        __builder.OpenElement(81, "button");
                        __builder.AddAttribute(82, "class", "btn btn-primary btn-block");
                        __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(83, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                        {
                            // Clearing the shared selection first keeps an earlier pick from being
                            // saved against this row.
                            selectedSbc = null;
                            sunbed.IsAddingMapping = true;
                        }));
                        // Disabled while any row is adding, so a second row cannot enter adding
                        // mode and share selectedSbc.
                        __builder.AddAttribute(84, "disabled", sunbeds.Any(s => s.IsAddingMapping));
                        __builder.AddContent(85, "Add mapping");
                        __builder.CloseElement();
                    }
                }
                else if (sunbed.IsRemovingMapping)
                {
                    __builder.AddMarkupContent(86, "<div class=\"spinner-grow\" role=\"status\"><span class=\"sr-only\">removing mapping...</span></div>");
                }
                else
                {
                    __builder.OpenElement(87, "button");
                    __builder.AddAttribute(88, "class", "btn btn-danger btn-block");
                    // Passes the row's device ID, which RemoveMapping uses to find the row again.
                    __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(89, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RemoveMapping(sunbed.SbcDeviceId)));
                    // Removal is also blocked while any row is adding.
                    __builder.AddAttribute(90, "disabled", sunbeds.Any(s => s.IsAddingMapping));
                    __builder.AddContent(91, "Remove mapping");
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Runs once when the component starts. Assigning suncenters replaces the spinner with the
        /// form on the next render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            suncenters = await suncenterService.GetAllSuncenters();
        }

        /// <summary>
        /// The flag is set before the first await, and Blazor renders after an event handler first
        /// yields, so the spinner shows while the calls run. Clearing desiredDeviceId empties the
        /// search box so the table is not read as a device-ID result. With selectedSuncenterId at
        /// 0, both lists keep their old contents.
        /// </summary>
        private async Task GetSunbeds()
        {
            workingSunbeds = true;
            desiredDeviceId = string.Empty;
            if (selectedSuncenterId > 0)
            {
                sunbeds = await sunbedService.GetById(selectedSuncenterId, true);
                sbcsNotMapped = await sbcService.GetAllNotConnected();
            }
            workingSunbeds = false;
        }

        /// <summary>
        /// An empty input only toggles the flag. Otherwise the table is cleared. A match moves the
        /// dropdown to that sunbed's suncenter and shows just that row, so a device in suncenter 7
        /// gives dropdown 7 and one row. No match sets the dropdown to 0 and leaves the table
        /// empty.
        /// </summary>
        private async Task GetSunbedByDeviceId()
        {
            searchingByDeviceId = true;
            if (!String.IsNullOrEmpty(desiredDeviceId))
            {
                sunbeds.Clear();
                Sunbed sunbed = await sbcService.GetSunbedBySbcDeviceId(desiredDeviceId);
                if (sunbed != null)
                {
                    selectedSuncenterId = sunbed.SunCenterId;
                    sunbeds.Add(sunbed);
                }
                else
                {
                    selectedSuncenterId = 0;
                }
            }
            searchingByDeviceId = false;
        }

        /// <summary>
        /// Without a selectedSbc, nothing is sent and only isMapping is toggled. isMapping covers
        /// the whole page, but only the adding row renders its spinner.
        /// </summary>
        private async Task AddMapping(int sunbedId)
        {
            isMapping = true;
            if (selectedSbc != null)
            {
                await sbcService.AddMapping(selectedSbc.DeviceId, sunbedId);
                // Reloading makes the row show its new device ID and drops the linked board from
                // the unlinked list. The row's salon is reloaded, whatever the dropdown shows now.
                selectedSuncenterId = sunbeds.First(s => s.Id == sunbedId).SunCenterId;
                await GetSunbeds();
            }
            isMapping = false;
        }

        /// <summary>
        /// The row is marked as removing before the confirm dialog opens. Because the handler
        /// yields at InvokeAsync, the row shows its spinner while the dialog is up.
        /// </summary>
        private async Task RemoveMapping(string deviceId)
        {
            var sunbed = sunbeds.First(s => s.SbcDeviceId == deviceId);
            sunbed.IsRemovingMapping = true;
            // Calls the browser's window.confirm, which returns true for OK and false for Cancel.
            var confirmed = await JS.InvokeAsync<bool>("confirm", $"Remove mapping for {deviceId}");
            if (confirmed)
            {
                // On confirmation the flag is left set, and the code relies on the reload to
                // replace the sunbed list.
                await sbcService.RemoveMapping(deviceId);
                // The row's salon is reloaded even when the dropdown has been put back on its
                // placeholder, which GetSunbeds alone would skip.
                selectedSuncenterId = sunbed.SunCenterId;
                await GetSunbeds();
            }
            else
            {
                // Declining restores the Remove button for this row.
                sunbed.IsRemovingMapping = false;
            }
        }

        private async Task<IEnumerable<Sbc>> SearchSbcs(string searchText)
        {
            // Matching is a case-insensitive substring test that lowercases both sides, so "ab"
            // matches "XAB12", and empty text matches every unlinked Sbc. Task.FromResult wraps
            // the in-memory result in the async signature the typeahead expects.
            return await Task.FromResult(sbcsNotMapped.Where(x => x.DeviceId.ToLower().Contains(searchText.ToLower())).ToList());
        }
    }
}

namespace __Blazor.QualeLix.Pages.SbcMappingPage
{
    #line hidden
    /// <summary>
    /// Lets the typeahead's generic TItem and TValue be inferred from the argument types at the
    /// call site instead of being written out.
    /// </summary>
    internal static class TypeInference
    {
        public static void CreateBlazoredTypeahead_0<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Func<global::System.String, global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<TItem>>> __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, TValue __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg3, int __seq4, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg4, int __seq5, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg5, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment<TValue> __arg6)
        {
        // Each typeahead parameter is set with the sequence number the caller passed, so diffing
        // matches its attributes across renders.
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
