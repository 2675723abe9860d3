/*
 * Registers CORS and MVC, refuses CORS approval to every browser origin, and serves controllers
 * through the default route.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace DORLELIO.PrintProcessor.WebInterface
{
    public class Startup
    {
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddCors();
            services.AddMvc().SetCompatibilityVersion(Microsoft.AspNetCore.Mvc.CompatibilityVersion.Version_2_1);
        }

        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            // Allow no foreign origin: the configuration's callers (the configurator, JsonSettingsReciver) are programs, not browser pages
            app.UseCors(builder => { builder.SetIsOriginAllowed((host) => false); builder.AllowAnyHeader(); builder.AllowAnyMethod(); });

            // The default route maps a path such as /Configuration/SetConfiguration to a
            // controller and its action.
            app.UseMvcWithDefaultRoute();
        }
    }
}
