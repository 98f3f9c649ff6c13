// Stand-in for the Blazored.Typeahead package, which the package registry here does not serve.
// It has only the parameters the pages set: typing searches through SearchMethod, at most
// MaximumSuggestions results are listed, a click sets the value through ValueChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazored.Typeahead
{
    public class BlazoredTypeahead<TItem, TValue> : ComponentBase
    {
        [Parameter] public Func<string, Task<IEnumerable<TItem>>> SearchMethod { get; set; }
        [Parameter] public int MaximumSuggestions { get; set; } = 10;
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public RenderFragment<TItem> ResultTemplate { get; set; }
        [Parameter] public RenderFragment<TValue> SelectedTemplate { get; set; }

        private List<TItem> suggestions = new List<TItem>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "typeahead");
            if (Value != null)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "typeahead-selected");
                builder.AddContent(4, SelectedTemplate, Value);
                builder.CloseElement();
            }
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "class", "form-control");
            builder.AddAttribute(7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, Search));
            builder.CloseElement();
            builder.OpenElement(8, "ul");
            builder.AddAttribute(9, "class", "list-group");
            foreach (var item in suggestions)
            {
                builder.OpenElement(10, "li");
                builder.AddAttribute(11, "class", "list-group-item");
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(item)));
                builder.AddContent(13, ResultTemplate, item);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Searches at once on every input, even empty text, with no debounce or minimum length,
        /// unlike Blazored.Typeahead, which waits for a pause in typing.
        /// </summary>
        private async Task Search(ChangeEventArgs e)
        {
            var found = await SearchMethod(e.Value?.ToString() ?? string.Empty);
            suggestions = found.Take(MaximumSuggestions).ToList();
        }

        private async Task Select(TItem item)
        {
            suggestions.Clear();
            await ValueChanged.InvokeAsync((TValue)(object)item);
        }
    }
}
