/*
 * Builds the root render tree by hand. A Router scans this assembly for routed components, passes
 * a matched route to AuthorizedRouteView with MainLayout as the default layout, and shows a fixed
 * message for any address that matches no route.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace QualeLix
{
    /// <summary>
    /// The root component: renders the page of the current route in MainLayout.
    /// </summary>
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Router>(0);
            // AppAssembly tells Router where to look for components with [Route]. Pages in any
            // other assembly are not matched unless they are also listed in AdditionalAssemblies.
            builder.AddAttribute(1, nameof(Router.AppAssembly), typeof(App).Assembly);
            // Found is a RenderFragment<RouteData>: the router calls it with the matched route.
            // builder2 writes into that fragment's own frames, so sequence numbers 3 to 5 cannot
            // clash with the outer ones.
            builder.AddAttribute(2, nameof(Router.Found), (RenderFragment<RouteData>)(routeData => builder2 =>
            {
                builder2.OpenComponent<AuthorizedRouteView>(3);
                builder2.AddAttribute(4, nameof(RouteView.RouteData), routeData);
                builder2.AddAttribute(5, nameof(RouteView.DefaultLayout), typeof(MainLayout));
                builder2.CloseComponent();
            }));
            builder.AddAttribute(6, nameof(Router.NotFound), (RenderFragment)(builder2 => builder2.AddMarkupContent(7, "<p>Sorry, there's nothing at this address.</p>")));
            builder.CloseComponent();
        }
    }
}
