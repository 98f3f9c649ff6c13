/*
 * Renders an email field, a password field and a Sign in button. The fields write into private
 * strings as they change, and the button passes them to ILoginService.Login. A refused sign-in
 * sets a flag that adds an error alert on the next render; an accepted one navigates to the root.
 * Nothing is checked here, so empty or null values are sent as they are.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;

namespace QualeLix.Pages
{
    /// <summary>
    /// Signs a user in through ILoginService; a successful sign-in goes to Home.
    /// </summary>
    [Route("/login")]
    public class LoginPage : ComponentBase
    {
        [Inject]
        private ILoginService loginService { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        private string email;
        private string password;
        /// <summary>
        /// This is true after a failed attempt and stays true while the user edits. Only a
        /// successful attempt clears it, and that attempt also leaves the page.
        /// </summary>
        private bool refused;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>Sign in</h3>");
            __builder.OpenElement(1, "input");
            __builder.AddAttribute(2, "class", "form-control mb-2");
            __builder.AddAttribute(3, "placeholder", "Email");
            __builder.AddAttribute(4, "value", BindConverter.FormatValue(email));
            // onchange fires when the field loses focus or Enter commits it, not on each
            // keystroke. Clicking Sign in blurs the field first, so the value is stored before
            // SignIn runs.
            __builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder<string>(this, __value => email = __value, email));
            __builder.CloseElement();
            __builder.OpenElement(6, "input");
            __builder.AddAttribute(7, "class", "form-control mb-2");
            __builder.AddAttribute(8, "type", "password");
            __builder.AddAttribute(9, "placeholder", "Password");
            __builder.AddAttribute(10, "value", BindConverter.FormatValue(password));
            __builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder<string>(this, __value => password = __value, password));
            __builder.CloseElement();
            __builder.OpenElement(12, "button");
            __builder.AddAttribute(13, "class", "btn btn-primary");
            __builder.AddAttribute(14, "type", "button");
            __builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SignIn));
            __builder.AddContent(16, "Sign in");
            __builder.CloseElement();
            if (refused)
            {
                __builder.AddMarkupContent(17, "<div class=\"alert alert-danger\">Wrong email or password.</div>");
            }
        }

        private async Task SignIn()
        {
            // Login returns false both for a code other than LR000 and for an error status; in the
            // second case HttpService has already opened the error page. The callback has this
            // page as its receiver, so the page re-renders after the await and the alert appears
            // or disappears.
            refused = !await loginService.Login(email, password);
            if (!refused)
            {
                navigationManager.NavigateTo("/");
            }
        }
    }
}
