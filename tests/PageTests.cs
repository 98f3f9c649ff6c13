using System.Linq;

using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using QualeLix.Pages;
using Xunit;

namespace QualeLix.Tests
{
    public class PageTests : AppTest
    {
        private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

        [Fact]
        public void IndexLinksToTheFirmwareOverview()
        {
            // The link is relative, with no leading slash.
            Assert.Equal("sbcfirmware", Render<Index>().Find("a").GetAttribute("href"));
        }

        [Fact]
        public void ErrorPageNamesTheSourceByIdAndIgnoresTheMessageForAnyOtherId()
        {
            // Each call renders a fresh ErrorPage with the same message "m".
            string Show(int id) => Render<ErrorPage>(p => p.Add(e => e.Id, id).Add(e => e.ErrorMessage, "m")).Find("span").TextContent;

            Assert.Equal("Request: m", Show(1));
            Assert.Equal("Application: m", Show(2));
            // Any id other than 1 or 2 gives this fixed text, and the message is not shown.
            Assert.Equal("unkonwn source", Show(3));
        }

        [Fact]
        public void AMarkedPageSendsASignedOutUserToTheLoginPage()
        {
            // The address is set before App renders, so the router meets the marked page straight
            // away.
            Navigation.NavigateTo("/sbcsunbedmapping");
            var app = Render<App>();

            // A signed-out user is sent on to /login.
            Assert.EndsWith("/login", Navigation.Uri);
            app.WaitForAssertion(() => Assert.Contains("Sign in", app.Markup));
            // The marked page's own content must never render.
            Assert.DoesNotContain("SBCs mapping", app.Markup);
        }

        [Fact]
        public void AGoodSignInSetsTheUserAndOpensHome()
        {
            Api.Answer("POST /admin/login", "LR000", new User { Id = 1, Email = "staff@x", Name = "Staff" });
            var app = SignIn("secret");

            app.WaitForAssertion(() => Assert.Contains("Go to firmware overview", app.Markup));
            // The login service keeps the user taken from the answer's record.
            Assert.Equal("staff@x", Services.GetRequiredService<ILoginService>().User.Email);
            Assert.Contains("POST /admin/login {\"email\":\"staff@x\",\"password\":\"secret\"}", Api.Requests);
        }

        [Fact]
        public void ARefusedSignInShowsTheMessageAndSetsNoUser()
        {
            Api.Answer("POST /admin/login", "LR001");
            var app = SignIn("wrong");

            app.WaitForAssertion(() => Assert.Contains("Wrong email or password.", app.Markup));
            // A refused sign-in leaves no user and stays on /login.
            Assert.Null(Services.GetRequiredService<ILoginService>().User);
            Assert.EndsWith("/login", Navigation.Uri);
        }

        [Fact]
        public void LogoutClearsTheUserAndReturnsToTheLoginPage()
        {
            Api.Answer("POST /admin/login", "LR000", new User { Email = "staff@x" });
            var app = SignIn("secret");
            app.WaitForAssertion(() => Assert.Contains("Go to firmware overview", app.Markup));

            // Logout is found by its exact button text.
            app.FindAll("button").First(b => b.TextContent == "Logout").Click();

            app.WaitForAssertion(() => Assert.Contains("Sign in", app.Markup));
            Assert.Null(Services.GetRequiredService<ILoginService>().User);
        }

        private IRenderedComponent<App> SignIn(string password)
        {
            // Each sign-in starts at /login with a new App. It returns before the answer arrives,
            // so callers wait for the result.
            Navigation.NavigateTo("/login");
            var app = Render<App>();
            app.Find("input[placeholder=Email]").Change("staff@x");
            app.Find("input[placeholder=Password]").Change(password);
            app.FindAll("button").First(b => b.TextContent == "Sign in").Click();
            return app;
        }
    }
}
