/*
 * Integration tests of the web front end. WebFixture starts the service runtime on demo settings
 * in a temp folder, loads an empty login storage, picks a free loopback port and starts the web
 * host there, once for each test class that uses it. WebTests sign in by placing pending logins in
 * LoginMiddleware's static dictionary, read the pages and APIs over HTTP, change service state
 * through StaticProcessor, check users saved to the storage file, and call the SignalR control hub
 * directly. LayoutViewTests attach a browser client to the processor by hand and drive a test
 * through the layout pages. Test parallelization is off for the assembly because all of these
 * share static state.
 */
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Web;
using DORLELIO.Cliptest.Web.Data;
using GridlayoutView = DORLELIO.Cliptest.Web.Pages.GridlayoutView;
using DORLELIO.Library.BlazorComponents.Identity;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using DORLELIO.Library.Settings;
using DORLELIO.Licensing.Core;
using Constants = DORLELIO.Cliptest.Web.Constants;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests;

/// <summary>
/// The service runtime on demo data in a temp folder, and the web host of BlazorManager (Startup) on 127.0.0.1.
/// </summary>
public sealed class WebFixture : IDisposable
{
    /// <summary>
    /// A unique folder for each fixture; the settings, the demo backend data and the licences go
    /// under it, and Dispose deletes it.
    /// </summary>
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "cliptest-web-" + Guid.NewGuid().ToString("N"));
    public string Url { get; }
    public IHost Host { get; }
    /// <summary>
    /// Started in the constructor and stopped in Dispose.
    /// </summary>
    private readonly ServiceRuntime _runtime = new ServiceRuntime();

    public WebFixture()
    {
        // Every settings read and write after this line goes to the temp folder; this is a static,
        // so it holds for the whole run.
        SettingsBase.DefaultFolder = Folder;
        BELTEZALicenseProvider.LicenseDirectory = Path.Combine(Folder, "Licenses");
        // Writes the demo backend's settings file at the relative path the service reads, so the
        // runtime works on demo data under the temp folder.
        SettingsBase.Write(new DORLELIO.Cliptest.Service.Backend.Demo.Settings { Path = Path.Combine(Folder, "DemoBackend") },
            Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Service.Backend.Demo.settings"));
        // The service configuration is read from the folder set above; the second out value is not
        // needed.
        Processor.LoadSettings(out AppConfigService config, out _);
        // If Start returns false, the fixture constructor fails, and so does every test in the
        // class.
        Assert.True(_runtime.Start(config));

        // as BlazorManager.Start: the login storage file, then the host
        string storage = Path.Combine(Constants.ConfigurationFolder, "storage");
        // Load has to succeed on the empty file, and later tests save users into this same path
        // and reload it from there.
        Directory.CreateDirectory(Constants.ConfigurationFolder);
        File.WriteAllText(storage, string.Empty);
        Assert.True(StaticStorage.Load(storage, out _));
        // Binding to port 0 lets the operating system pick a free port; the listener is stopped
        // again so that the host can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        // The host serves Startup on that URL, with wwwroot taken from the test output folder.
        Host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
            .ConfigureWebHostDefaults(web => web.UseStartup<Startup>().UseUrls(Url).UseWebRoot(Path.Combine(AppContext.BaseDirectory, "wwwroot")))
            .Build();
        // Start returns once the server is listening, so tests can send requests right away.
        Host.Start();
    }

    /// <summary>
    /// Redirects are not followed, so tests can read the Location header; a shared CookieContainer
    /// lets a test look at the cookies a login set.
    /// </summary>
    public HttpClient Client(CookieContainer cookies = null) =>
        new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = cookies ?? new CookieContainer() }) { BaseAddress = new Uri(Url) };

    /// <summary>The form's last step (LoginMiddleware): GET /login?key= for a pending login.</summary>
    public async Task<HttpResponseMessage> Login(HttpClient client, string user, string password)
    {
        // The pending login goes straight into the static dictionary under a new key, skipping the
        // form, and the GET that follows signs in and answers with a redirect.
        Guid key = Guid.NewGuid();
        LoginMiddleware.Logins[key] = new LoginInfo { User = user, Password = password };
        return await client.GetAsync($"/login?key={key}");
    }

    public void Dispose()
    {
        // The host is stopped first, then the runtime; after that the static processor instance is
        // released and the folder removed.
        Host.StopAsync().Wait();
        Host.Dispose();
        _runtime.Stop("test");
        StaticProcessor.ReleaseInstance("test");
        Directory.Delete(Folder, true);
    }
}

public class WebTests : IClassFixture<WebFixture>
{
    private readonly WebFixture _web;

    public WebTests(WebFixture web) => _web = web;

    [Fact]
    public async Task Login_SeededRootSignsIn_WrongPasswordIsRefused_LogoutSignsOut()
    {
        // The test keeps the cookie container so it can check that a failed login leaves no cookie
        // behind.
        var cookies = new CookieContainer();
        using var client = _web.Client(cookies);

        var wrong = await _web.Login(client, IdentityInitializer.RootUserName, "Wrong#0815");
        // A wrong password redirects to /loginfailed and sets no cookie.
        Assert.Equal("/loginfailed", wrong.Headers.Location?.OriginalString);
        Assert.Empty(cookies.GetCookies(new Uri(_web.Url)));

        var ok = await _web.Login(client, IdentityInitializer.RootUserName, IdentityInitializer.RootDefaultPassword);
        // A correct password redirects to /, and the page then shows the user together with its
        // role.
        Assert.Equal("/", ok.Headers.Location?.OriginalString);
        Assert.Contains("root (Admin)", await client.GetStringAsync("/"));

        // After logout the same client's cookies no longer sign in, so the page shows no user.
        await client.GetAsync("/logout");
        Assert.Contains("No user", await client.GetStringAsync("/"));
    }

    [Fact]
    public async Task Login_RedirectsAndReportsToTheLoginComponentThatStartedIt()
    {
        using var client = _web.Client();
        string reported = null;
        // Restored in finally, so other tests are redirected to the default target.
        LoginMiddleware.RedirectTo = "/printing"; // another user's login dialog, opened later on its page
        try
        {
            Guid key = Guid.NewGuid();
            // This pending login carries its own callback and redirect target, and the asserts
            // check that these win over the static RedirectTo.
            LoginMiddleware.Logins[key] = new LoginInfo
            {
                User = IdentityInitializer.RootUserName, Password = IdentityInitializer.RootDefaultPassword,
                CallBack = result => reported = "mine", RedirectTo = "/tests"
            };
            var ok = await client.GetAsync($"/login?key={key}");
            Assert.Equal("/tests", ok.Headers.Location?.OriginalString);
            Assert.Equal("mine", reported);
        }
        finally { LoginMiddleware.RedirectTo = null; }
    }

    [Fact]
    public async Task Pages_RenderTheServiceData_ForTheAdmin()
    {
        using var client = _web.Client();
        await _web.Login(client, IdentityInitializer.RootUserName, IdentityInitializer.RootDefaultPassword);

        // Each page is fetched as admin and checked for a text it shows; the page path serves as
        // the message of the assert.
        foreach (var (page, text) in new[]
                 {
                     ("/", "Service Control"), ("/logs", "Event Log"), ("/tests", "Workplace"), ("/masterdata", "Clips-To-Test"),
                     ("/printing", "Output path"), ("/receiver", "Address"), ("/counters", "ClipTestsNIO"), ("/clients", "Active Connections"),
                     ("/eventing", "Action Provider"), ("/administration", "Add Local User"), ("/clippositioning", "BRDemo"),
                     ("/boardFilter", "BRDemo"), ("/statistic", "Clip Ranking")
                 })
            Assert.True((await client.GetStringAsync(page)).Contains(text), page);

        // The API output is HTML-decoded before its JSON shape is checked.
        string status = WebUtility.HtmlDecode(await client.GetStringAsync("/api/status"));
        Assert.Contains("{\"StatusMessages\":[{", status);
        // Uptime is checked only for a quote followed by an hh:mm:ss pattern.
        Assert.Matches("\"\\d{2}:\\d{2}:\\d{2}", WebUtility.HtmlDecode(await client.GetStringAsync("/api/uptime")));
    }

    [Fact]
    public async Task MasterdataPages_ShowAnAddedBoard()
    {
        using var client = _web.Client();
        await _web.Login(client, IdentityInitializer.RootUserName, IdentityInitializer.RootDefaultPassword);
        // The board is added to the processor's master data, and Ok shows it was accepted before
        // the pages are asked for it.
        var data = StaticProcessor.GetInstance().GetMasterData();
        data.Boards.Add(new Board("BR-Web") { Clips = { new Clip { Address = "0000AA01", LED = 1, Board = "BR-Web" } } });
        Assert.Equal(ResultCode.Ok, StaticProcessor.GetInstance().SetMasterData(data).Result);

        Assert.Contains("BR-Web", await client.GetStringAsync("/clippositioning"));
        Assert.Contains("BR-Web", await client.GetStringAsync("/boardFilter"));
    }

    [Fact]
    public async Task StatusPage_ShowsTheMaintenanceMode()
    {
        using var client = _web.Client();
        await _web.Login(client, IdentityInitializer.RootUserName, IdentityInitializer.RootDefaultPassword);

        // The button text on the status page shows the mode: Reset while maintenance mode is set,
        // Set once it has been reset.
        StaticProcessor.GetInstance().SetMaintainanceMode();
        Assert.Contains("Reset Maintainance Mode", await client.GetStringAsync("/"));
        StaticProcessor.GetInstance().ResetMaintainanceMode();
        Assert.Contains("Set Maintainance Mode", await client.GetStringAsync("/"));
    }

    [Fact]
    public async Task AddedUser_IsSavedEncrypted_AndSignsIn()
    {
        // UserManager is a scoped service, so it is taken from a scope of the host's services.
        using (var scope = _web.Host.Services.CreateScope())
        {
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            var anna = new ApplicationUser { UserName = "anna", UserType = ApplicationUserType.LocalUser, Sid = string.Empty };
            Assert.True((await users.CreateAsync(anna, "Ann4#pass")).Succeeded);
            Assert.True((await users.AddToRolesAsync(anna, new[] { IdentityInitializer.UserRoleName })).Succeeded);
            // Save writes the in-memory storage to the file that the fixture created.
            Assert.True(StaticStorage.Save(out _));
        }
        // A fresh Storage loaded from that file holds the user and its role, while the raw file
        // text does not contain the user name.
        var reloaded = new Storage();
        Assert.True(reloaded.Load(Path.Combine(Constants.ConfigurationFolder, "storage"), out _));
        Assert.Contains(reloaded.Users, u => u.UserName == "anna" && u.RoleNames.Contains(IdentityInitializer.UserRoleName));
        Assert.DoesNotContain("anna", File.ReadAllText(Path.Combine(Constants.ConfigurationFolder, "storage")));

        using var client = _web.Client();
        // The new user signs in with its password and is shown with the User role.
        Assert.Equal("/", (await _web.Login(client, "anna", "Ann4#pass")).Headers.Location?.OriginalString);
        Assert.Contains("anna (User)", await client.GetStringAsync("/"));
    }

    [Fact]
    public async Task SavedUser_KeepsANonAsciiName()
    {
        using (var scope = _web.Host.Services.CreateScope())
        {
            var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            // A display name with a non-ASCII letter beside an ASCII user name.
            Assert.True((await users.CreateAsync(new ApplicationUser { UserName = "juergen", Name = "Jürgen", UserType = ApplicationUserType.LocalUser, Sid = string.Empty }, "Jue#1234")).Succeeded);
            Assert.True(StaticStorage.Save(out _));
        }
        var reloaded = new Storage();
        Assert.True(reloaded.Load(Path.Combine(Constants.ConfigurationFolder, "storage"), out _));
        // The display name comes back unchanged from the saved file.
        Assert.Equal("Jürgen", reloaded.Users.Single(u => u.UserName == "juergen").Name);
    }

    [Fact]
    public async Task Hub_SubscribedClient_GetsTheServiceStatus()
    {
        // A direct SignalR connection to the control hub, with no web login.
        await using var hub = new HubConnectionBuilder().WithUrl(_web.Url + Startup.ControlHubPath).Build();
        await hub.StartAsync();

        // Subscribe takes and returns a JSON DataContainer whose Data holds the XML
        // SubscribeMessage.
        var subscribe = new DataContainer(ProcessActions.ClientSubscribe, Helper.Serialize(new SubscribeMessage("Configurator", "1.0", ClientType.Master), false));
        var subscribed = JsonConvert.DeserializeObject<DataContainer>(await hub.InvokeAsync<string>("Subscribe", JsonConvert.SerializeObject(subscribe)));
        Assert.Equal(ResultCode.Success, subscribed.Result.Code);

        // A ServiceStatus request with an empty message element; the answer's status messages have
        // to include one that describes the service.
        var request = new DataContainer(ProcessActions.ServiceStatus, new XElement("ServiceStatusMessage"));
        var answer = JsonConvert.DeserializeObject<DataContainer>(await hub.InvokeAsync<string>("SendDataToServer", JsonConvert.SerializeObject(request)));
        Assert.Contains(Helper.Deserialize<ServiceStatusMessage>(answer.Data).StatusMessages, m => m?.Description == StatusMessageDescriptions.Service);
    }
}

/// <summary>
/// The layout views as a test client, on a service of their own (a finished test holds master data changes back for 5 s).
/// </summary>
public class LayoutViewTests : IClassFixture<WebFixture>
{
    private readonly WebFixture _web;

    public LayoutViewTests(WebFixture web) => _web = web;

    [Fact]
    public async Task LayoutViews_Render_AndTheirSessionFollowsATestWhoseClipsThePagePresses()
    {
        using var client = _web.Client();
        await _web.Login(client, IdentityInitializer.RootUserName, IdentityInitializer.RootDefaultPassword);
        // their view models draw with WPF colours: PresentationCore loads on Windows only (here its native DirectWrite part fails)
        if (OperatingSystem.IsWindows())
            foreach (var page in new[] { "/gridlayoutview", "/imagelayoutview" })
                Assert.Contains("in beta state", await client.GetStringAsync(page));

        var processor = StaticProcessor.GetInstance();
        var data = processor.GetMasterData();
        // A board with two clips, so pressing both of them finishes its test.
        data.Boards.Add(new Board("BR-Layout") { Clips = { new Clip { Address = "21" }, new Clip { Address = "22" } } });
        Assert.Equal(ResultCode.Ok, processor.SetMasterData(data).Result);

        // the page's subscribe: refused unlicensed; the client is put in as a licensed service would have registered it
        var session = new WebSessionProcessor(Guid.NewGuid().ToString(), "127.0.0.1");
        var subscribe = new DataContainer(ProcessActions.SubscribeClient, Helper.Serialize(new SubscribeMessage("WP-Layout", "1.0", ClientType.Browser), false));
        Assert.Equal(ErrorCode.NotLicensed, Helper.Deserialize<DataContainer>(session.Subscribe(Helper.Serialize(subscribe, false))).Result.ErrorCode);
        var settings = DORLELIO.Cliptest.Base.ClientSettings.ClientSettings.GetDefaults();
        settings.Processing.Workplace = "WP-Layout";
        // A browser client for the workplace is added straight to the processor's client list, and
        // the session is attached so the service's pushes reach it; the cast works only while
        // GetClients returns the List itself.
        var web = new ClientProcessor("WP-Layout", settings, processor, ClientType.Browser);
        ((List<ClientProcessor>)processor.GetClients()).Add(web);
        web.Add(session);
        var received = new System.Collections.Concurrent.ConcurrentQueue<ProcessActions>();
        // Records every ProcessAction pushed to the session.
        session.ServiceMessageReceived += (s, e) => received.Enqueue(e.DataContainer.ProcessAction);

        // Starts a test for the board above as the production interface would, with the workplace
        // as the client ID.
        processor.HandleActionTestStart(new ProductionInterfaceRequestEventArgs(new ProductionInterfaceRequest { ClientID = "WP-Layout", WorkPlace = "WP-Layout", Board = "BR-Layout", ProcessStatus = TestType.ClipTest }));
        // The start completes asynchronously, so the test waits until the workplace's test exists
        // and is Running.
        Assert.True(SpinWait.SpinUntil(() => processor.GetTest("WP-Layout")?.Status == TestStatus.Running, 5000));
        // SimulatePress is non-public and returns a Task; it is awaited for each clip address in
        // turn, each time on a new page instance.
        var press = typeof(GridlayoutView).GetMethod("SimulatePress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        foreach (var address in new[] { "21", "22" })
            await (Task)press.Invoke(new GridlayoutView(), new object[] { address });

        // Pressing both clips finishes the test: the session receives FinishTest and StartNewTest,
        // and the history gains one test with the result IO.
        Assert.True(SpinWait.SpinUntil(() => received.Contains(ProcessActions.FinishTest), 5000));
        Assert.Contains(ProcessActions.StartNewTest, received);
        Assert.True(SpinWait.SpinUntil(() => processor.GetHistoryTests("WP-Layout").Any(), 5000));
        Assert.Equal(TestResult.IO, processor.GetHistoryTests("WP-Layout").Single().Result);
        // FinishTest was pushed only once for the one finished test.
        Assert.Single(received, ProcessActions.FinishTest);
    }

    [Fact]
    public void LayoutViews_EnterWithoutSubscription_SendsNoScan()
    {
        // The same hand-made client and session as above, but under another workplace and with no
        // test started.
        var processor = StaticProcessor.GetInstance();
        var session = new WebSessionProcessor(Guid.NewGuid().ToString(), "127.0.0.1");
        var web = new ClientProcessor("WP-Enter", DORLELIO.Cliptest.Base.ClientSettings.ClientSettings.GetDefaults(), processor, ClientType.Browser);
        ((List<ClientProcessor>)processor.GetClients()).Add(web);
        web.Add(session);
        var received = new System.Collections.Concurrent.ConcurrentQueue<ProcessActions>();
        session.ServiceMessageReceived += (s, e) => received.Enqueue(e.DataContainer.ProcessAction);

        // Enter on each layout page, with scan text set but no subscription made.
        var enter = new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Code = "Enter" };
        new GridlayoutView { ScanInput = "GRID-SCAN" }.Enter(enter);
        new DORLELIO.Cliptest.Web.Pages.ImageLayoutView { ScanInput = "IMAGE-SCAN" }.Enter(enter);
        // A scan from the service itself, with no workplace.
        processor.HandleActionExecuteScan("SERVICE-SCAN", null);

        // the service's own scan (no workplace) reaches every client; the pages' scans none (the session hands messages on from the thread pool)
        Assert.True(SpinWait.SpinUntil(() => received.Contains(ProcessActions.ExecuteScan), 5000));
        // Waits so that a late scan from either page would have arrived before the count is
        // checked.
        Thread.Sleep(200);
        // Exactly one ExecuteScan, the service's.
        Assert.Single(received, ProcessActions.ExecuteScan);
    }
}
