/*
 * Starts the Blazor WebAssembly app. It mounts App on the element matched by #app and builds one
 * HttpClient whose base address comes from the ApiUrl setting. It registers that client and every
 * service through AddServices, then runs the host.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using QualeLix.Utilities;

namespace QualeLix
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            // new Uri throws when ApiUrl is missing. The service paths all begin with /, so they
            // replace any path part of ApiUrl, keeping only its scheme, host and port.
            AddServices(builder.Services, new HttpClient { BaseAddress = new Uri(builder.Configuration["ApiUrl"]) });
            await builder.Build().RunAsync();
        }

        /// <summary>
        /// Registers the shared HttpClient, which points at the admin API, and every service
        /// against its interface.
        /// </summary>
        public static void AddServices(IServiceCollection services, HttpClient httpClient)
        {
            services.AddSingleton(httpClient);
            // In WebAssembly a scoped service lives as long as the app. LoginService and its User
            // are therefore shared by every page until a reload.
            services.AddScoped<IHttpService, HttpService>();
            services.AddScoped<ILoginService, LoginService>();
            services.AddScoped<ISuncenterService, SuncenterService>();
            services.AddScoped<IVmService, VmService>();
            services.AddScoped<ISbcService, SbcService>();
            services.AddScoped<ISunbedService, SunbedService>();
            services.AddScoped<ISbcVmService, SbcVmService>();
            services.AddScoped<ISbcFirmwareService, SbcFirmwareService>();
        }
    }
}
