/*
 * Holds the signed-in user for the app. Login posts the credentials to the admin API and fills
 * User only when the answer's code is LR000. Logout clears User and returns to the login page.
 * AuthorizedRouteView reads this state and MainLayout calls Logout, both through ILoginService.
 */
using System.Text.Json;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;

namespace QualeLix
{
    public class LoginService : ILoginService
    {
        private readonly IHttpService httpService;
        private readonly NavigationManager navigationManager;

        public LoginService(IHttpService httpService, NavigationManager navigationManager)
        {
            this.httpService = httpService;
            this.navigationManager = navigationManager;
        }

        /// <summary>
        /// Null means signed out, and AuthorizedRouteView redirects to /login on [Authorize] pages
        /// while it is null. The user is kept only in memory.
        /// </summary>
        public User User { get; set; }

        public async Task<bool> Login(string email, string password)
        {
            CgpResponse response = await httpService.Post<CgpResponse>("/admin/login", new { email = email, password = password });
            // After an error status HttpService gives null and has already opened the error page,
            // so Login then returns false.
            if (response != null)
            {
                if (response.Code == "LR000")
                {
                    User = JsonSerializer.Deserialize<User>(response.Record);
                    return true;
                }
            }
            return false;
        }

        public void Logout()
        {
            User = null;
            navigationManager.NavigateTo("/login");
        }
    }
}
