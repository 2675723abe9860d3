using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.SignalR.Server;
using DORLELIO.Cliptest.Web.Data;
using DORLELIO.Library.BlazorComponents.Identity;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;

namespace DORLELIO.Cliptest.Web;

/// <summary>
/// Web host of BlazorManager: Blazor Server pages, sign-in over the encrypted XML storage (048) and the client hub (045).
/// </summary>
public class Startup
{
    /// <summary>Path of the SignalR hub the clients connect to.</summary>
    public const string ControlHubPath = "/controlhub";

    public void ConfigureServices(IServiceCollection services)
    {
        // _Host.cshtml lies in src/Pages; the pages assembly is not the host's entry assembly
        services.AddRazorPages(options => options.RootDirectory = "/src/Pages").AddApplicationPart(typeof(Startup).Assembly);
        services.AddServerSideBlazor();
        // the clients send whole master data and settings in one message, as over the project's WCF bindings (100 MB)
        services.AddSignalR().AddHubOptions<ControlHub>(options => options.MaximumReceiveMessageSize = 100 * 1024 * 1024);
        services.AddStorageIdentity();
        services.ConfigureApplicationCookie(options => options.LoginPath = "/login");
        services.AddScoped<MouseService>();
        services.AddScoped<IMouseService>(sp => sp.GetRequiredService<MouseService>());
        services.AddScoped<HttpClient>();
    }

    public void Configure(IApplicationBuilder app)
    {
        // an empty login storage (first start, or root's password never set) gets the roles and the root user
        if (!StaticStorage.GetInstance().Users.Any())
        using (IServiceScope scope = app.ApplicationServices.CreateScope())
        {
            IdentityResult result = IdentityInitializer.SeedData(scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>(),
                scope.ServiceProvider.GetRequiredService<RoleManager<ApplicationRole>>()).GetAwaiter().GetResult();
            if (!result.Succeeded)
                Logger.Log(LogLevels.Error, "Seeding the login storage failed: " + string.Join(", ", result.Errors.Select(e => e.Description)));
        }

        app.UseStaticFiles();
        app.UseRouting();
        app.UseAuthentication();
        app.UseAuthorization();
        app.UseMiddleware<LoginMiddleware>();
        app.UseEndpoints(endpoints =>
        {
            endpoints.MapBlazorHub();
            endpoints.MapHub<ControlHub>(ControlHubPath);
            endpoints.MapFallbackToPage("/_Host");
        });
    }
}
