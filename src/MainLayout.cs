/*
 * Draws a nav bar with links to the admin pages and a Logout button, then the routed page inside a
 * main element. App sets this class as the default layout, so it wraps every page the Router
 * finds, including the login page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace QualeLix
{
    /// <summary>
    /// The nav bar above every page.
    /// </summary>
    public class MainLayout : LayoutComponentBase
    {
        [Inject]
        private ILoginService LoginService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "nav");
            // The links are relative, so they resolve against the page's base href. The empty href
            // goes to the base address itself.
            builder.AddMarkupContent(1,
                "<a href=\"\">Home</a> | <a href=\"sbcfirmware\">Firmware overview</a> | " +
                "<a href=\"sbcsunbedmapping\">SBC mapping</a> | <a href=\"sbcvmmapping\">SbcVm mapping</a> | ");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            // The handler is read from LoginService at render time. A click calls Logout, which
            // clears User and navigates to /login.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginService.Logout));
            builder.AddContent(5, "Logout");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(6, "main");
            // Body is the current page's RenderFragment, which RouteView hands to this layout.
            builder.AddContent(7, Body);
            builder.CloseElement();
        }
    }
}
