/*
 * Declares login handling: an asynchronous credential check that reports success, a synchronous
 * logout, and a settable current User.
 */
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using PrisaVia;

namespace QualeLix
{
    public interface ILoginService
    {
        User User { get; set; }

        Task<bool> Login(string email, string password);
        void Logout();
    }
}
