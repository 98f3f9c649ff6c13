using System;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace QualeLix
{
    /// <summary>
    /// A RouteView that opens a page marked [Authorize] only for a signed-in user; anyone else is
    /// sent to the login page.
    /// </summary>
    public class AuthorizedRouteView : RouteView
    {
        [Inject]
        private ILoginService LoginService { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        protected override void Render(RenderTreeBuilder builder)
        {
            if (LoginService.User == null && Attribute.IsDefined(RouteData.PageType, typeof(AuthorizeAttribute)))
            {
                NavigationManager.NavigateTo("/login");
                return;
            }
            base.Render(builder);
        }
    }
}
