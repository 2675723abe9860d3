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
            // Pins MVC behaviour to the 2.1 compatibility rules.
            services.AddMvc().SetCompatibilityVersion(Microsoft.AspNetCore.Mvc.CompatibilityVersion.Version_2_1);
        }

        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            // Allow every origin
            app.UseCors(builder => { builder.SetIsOriginAllowed((host) => true); builder.AllowAnyHeader(); builder.AllowAnyMethod(); });

            // Routes follow {controller=Home}/{action=Index}/{id?}.
            app.UseMvcWithDefaultRoute();
        }
    }
}
