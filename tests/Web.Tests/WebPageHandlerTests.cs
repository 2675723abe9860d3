/*
 * These tests drive the web app's user administration page, status page, tests-page details dialog
 * and service stop/start by building the page components directly and calling their private
 * handlers through reflection. The shared WebFixture supplies the host's services and a logged-in
 * HTTP client to check what the rendered site then shows. Member is the common tool that reads or
 * writes private fields and properties on those components. Several tests change the process-wide
 * StaticProcessor singleton, so each one restores the state it changes or leaves it running.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Reflection;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.BlazorComponents.Identity;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using StatusPage = DORLELIO.Cliptest.Web.Pages.Index;

namespace Cliptest.Tests;

/// <summary>
/// 048's user administration and 047's status page, through their own handlers.
/// </summary>
public class AdministrationAndStatusTests : IClassFixture<WebFixture>
{
    private readonly WebFixture _web;

    public AdministrationAndStatusTests(WebFixture web) => _web = web;

    /// <summary>
    /// Looks up the name as both an instance field and a property, public or not. A non-null value
    /// is written to whichever exists, or to both. The field's value is returned if there is one,
    /// otherwise the property's, so the name must match one of them. Passing null only reads, so
    /// this cannot set a member to null.
    /// </summary>
    internal static object Member(object component, string name, object value = null)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var field = component.GetType().GetField(name, all);
        var property = component.GetType().GetProperty(name, all);
        if (value != null) { field?.SetValue(component, value); property?.SetValue(component, value); }
        return field != null ? field.GetValue(component) : property.GetValue(component);
    }

    [Fact]
    public async Task RoleEdit_OfTheGridsMaskedCopy_KeepsThePassword()
    {
        using (var scope = _web.Host.Services.CreateScope())
        {
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            Assert.True((await users.CreateAsync(new ApplicationUser { UserName = "bert", UserType = ApplicationUserType.LocalUser, Sid = string.Empty }, "Bert#1234")).Succeeded);

            // the page's grid holds copies whose hash is masked; Edit selects one, Update saves it with its roles
            var page = new Administration();
            // The page is built without dependency injection, so its UserManager is put into the
            // private field by hand.
            Member(page, "_UserManager", users);
            page.SuperUserName = IdentityInitializer.RootUserName;
            // Fills the page's Users collection; the test takes bert's entry from there, as the
            // grid would, rather than the stored user.
            page.GetUsers();
            var bert = ((ObservableCollection<ApplicationUser>)Member(page, "Users")).Single(u => u.UserName == "bert");
            Member(page, "selectedUser", bert);
            Member(page, "SelectedRoles", new List<string> { IdentityInitializer.AdminRoleName });
            // The handler returns a Task, which is awaited here; an empty strError afterwards
            // means it reported no failure.
            await (Task)typeof(Administration).GetMethod("UpdateUserHandler", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
            Assert.Equal(string.Empty, Member(page, "strError"));
        }

        using var client = _web.Client();
        // The login redirects to "/" only if the original password still works after the role
        // update saved the grid's copy.
        Assert.Equal("/", (await _web.Login(client, "bert", "Bert#1234")).Headers.Location?.OriginalString);
        // The home page shows the user with the Admin role just assigned, which proves the roles
        // were saved too.
        Assert.Contains("bert (Admin)", await client.GetStringAsync("/"));
    }

    [Fact]
    public void StatusPage_LoadsItsData_InMaintenanceMode()
    {
        // Maintenance mode lives on the shared singleton, so the finally block turns it off again
        // whether the asserts pass or not.
        StaticProcessor.GetInstance().SetMaintainanceMode();
        try
        {
            var page = new StatusPage();
            page.LoadData();
            var messages = (ObservableCollection<StatusMessage>)Member(page, "StatusMessages");
            // In maintenance mode the loaded list holds at least one null entry next to the
            // Service status message.
            Assert.Contains(null, messages);
            Assert.Contains(messages, m => m?.Description == StatusMessageDescriptions.Service);
        }
        finally
        {
            StaticProcessor.GetInstance().ResetMaintainanceMode();
        }
    }
}

/// <summary>
/// The tests page's details dialog, its handler run on a renderer's dispatcher.
/// </summary>
public class TestDetailsTests : IClassFixture<WebFixture>
{
    /// <summary>
    /// The fixture is accepted but not kept; this test uses only StaticProcessor and the page
    /// itself.
    /// </summary>
    public TestDetailsTests(WebFixture web) { }

    [Fact]
    public async Task Details_OfAClientWithoutPrintingEvents_LeaveNoEventOfThePreviousTestSelected()
    {
        var settings = DORLELIO.Cliptest.Base.ClientSettings.ClientSettings.GetDefaults();
        settings.PrintingEvents.Add(new DORLELIO.Cliptest.Base.DataTypes.Configs.PrinterEventing { Name = "label", Type = EventingTestType.All });
        // Only CL-Print gets settings with a printing event; CL-None is never registered.
        Assert.True(StaticProcessor.GetInstance().SetClientSettings("CL-Print", ClientType.Browser, settings, out var error), error);
        var page = new DORLELIO.Cliptest.Web.Pages.Tests();
        AdministrationAndStatusTests.Member(page, "_printerEventings", new Dictionary<Guid, DORLELIO.Cliptest.Base.DataTypes.Configs.PrinterEventing>());
        AdministrationAndStatusTests.Member(page, "AvailablePrintingEvents", new DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes.ExtendedObservableCollection<DORLELIO.Cliptest.Web.Data.ComboBoxModel>());
        var renderer = new Microsoft.AspNetCore.Components.Web.HtmlRenderer(new ServiceCollection().BuildServiceProvider(), Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
        // Makes the page a root component of the HtmlRenderer's inner Renderer, found as its one
        // field whose type derives from Renderer, so the handler has a dispatcher to run on.
        typeof(Microsoft.AspNetCore.Components.RenderTree.Renderer).GetMethod("AssignRootComponentId", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(typeof(Microsoft.AspNetCore.Components.Web.HtmlRenderer).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Single(f => f.FieldType.IsSubclassOf(typeof(Microsoft.AspNetCore.Components.RenderTree.Renderer))).GetValue(renderer), new object[] { page });
        var show = typeof(DORLELIO.Cliptest.Web.Pages.Tests).GetMethod("ShowDetailsCommandHandler", BindingFlags.Instance | BindingFlags.NonPublic);

        // The order matters: CL-Print first selects its event, then CL-None must clear that
        // selection rather than keep it.
        foreach (var (client, selected) in new[] { ("CL-Print", true), ("CL-None", false) })
        {
            await (Task)show.Invoke(page, new object[] { new Telerik.Blazor.Components.GridCommandEventArgs { Item = new DORLELIO.Cliptest.Web.Data.TestViewModel(new DORLELIO.Cliptest.Base.DataTypes.Test { ClientId = client }) } });
            // Member returns the Guid boxed; any value other than Guid.Empty counts as a selected
            // event.
            Assert.Equal(selected, !Guid.Empty.Equals(AdministrationAndStatusTests.Member(page, "SelectedPrintingEventId")));
        }
    }
}

/// <summary>
/// The status page's Stop and Start, on a service of their own (Stop releases the processor).
/// </summary>
public class ServiceStopStartTests : IClassFixture<WebFixture>
{
    private readonly WebFixture _web;

    public ServiceStopStartTests(WebFixture web) => _web = web;

    [Fact]
    public async Task AfterStop_PagesRender_AndStartInitialisesTheProcessorAgain()
    {
        using var client = _web.Client();
        await _web.Login(client, IdentityInitializer.RootUserName, IdentityInitializer.RootDefaultPassword);
        var page = new StatusPage();
        // The flag starts true, so the first toggle takes the Stop path, as the InitComplete check
        // after it shows.
        AdministrationAndStatusTests.Member(page, "_isServiceRunning", true);
        var toggle = typeof(StatusPage).GetMethod("ToggleServiceStateHandler", BindingFlags.Instance | BindingFlags.NonPublic);

        toggle.Invoke(page, null);
        Assert.False(StaticProcessor.GetInstance().InitComplete);
        // Pages must still render while the processor is stopped, and the status page then offers
        // Start.
        var stopped = await client.GetAsync("/");
        Assert.Equal(HttpStatusCode.OK, stopped.StatusCode);
        Assert.Contains("Start", await stopped.Content.ReadAsStringAsync());

        // The second toggle starts the service again and sets the flag back to true.
        toggle.Invoke(page, null);
        Assert.True(StaticProcessor.GetInstance().InitComplete);
        Assert.Equal(true, AdministrationAndStatusTests.Member(page, "_isServiceRunning"));
    }
}
