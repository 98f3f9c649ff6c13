/*
 * Renders a red alert for a routed error, labelling the message from the URL by the integer Id
 * segment.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;

namespace QualeLix.Pages
{
    /// <summary>
    /// The int constraint keeps a non-numeric first segment from matching this page.
    /// </summary>
    [Route("/error/{Id:int}/{errormessage}")]
    public class ErrorPage : ComponentBase
    {
        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public string ErrorMessage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddMarkupContent(2, "\r\n    Error by\r\n");
            // Id 1 labels the message as a request error and Id 2 as an application error; any
            // other value, such as 3, shows fixed text and leaves the message out.
            if (Id == 1)
            {
                builder.OpenElement(3, "span");
                builder.AddContent(4, "Request: ");
                // AddContent encodes the text, so markup in the URL segment is shown literally.
                builder.AddContent(5, ErrorMessage);
                builder.CloseElement();
            }
            else if (Id == 2)
            {
                builder.OpenElement(6, "span");
                builder.AddContent(7, "Application: ");
                builder.AddContent(8, ErrorMessage);
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(9, "<span>unkonwn source</span>");
            }
            builder.CloseElement();
        }
    }
}
