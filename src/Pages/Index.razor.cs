/*
 * Home page for signed-in users that emits one static block of markup with a title, a short
 * description and a button to the firmware page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Net.Http;
using System.Net.Http.Json;

namespace QualeLix.Pages
{
    /// <summary>
    /// Authorize limits rendering of this page to authenticated users.
    /// </summary>
    [Authorize]
    [Route("/")]
    public class Index : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The button's href is relative, so it resolves against the app's base path.
            builder.AddMarkupContent(0,
                "<div class=\"jumbotron\"><h1 class=\"display-4\">PrisaVia</h1>\r\n" +
                "    <p class=\"lead\">PrisaVia portal</p>\r\n" +
                "    <hr class=\"my-4\">\r\n" +
                "    <p>Used mainly for sbc firmware updates</p>\r\n" +
                "    <a class=\"btn btn-primary btn-lg\" href=\"sbcfirmware\" role=\"button\">Go to firmware overview</a></div>");
        }
    }
}
