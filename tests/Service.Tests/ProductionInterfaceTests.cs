/*
 * Runs the whole service with each production interface against local servers, following a scan
 * through to a running test and then to where its result goes. InterfaceService gives a Processor
 * its own temp settings folder with the demo backend, writes each interface's settings, names the
 * interface in the configuration and inits. SetBoard then stores board B1, Join registers a
 * workplace's client through Processor's private methods, Scan sends scanner messages over the
 * session, and PressAllClips presses every clip of the running test and waits for it in history.
 * CeresStandIn hosts the CeresServer web application on a free port, backed by an orders file and
 * a results file.
 */
using System.Reflection;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;
using DORLELIO.Licensing.Core;
using Newtonsoft.Json.Linq;

namespace Cliptest.Tests;

/// <summary>
/// The service started on a folder of its own with the production interface named in its configuration; a client
/// joined behind the licence check the way Subscribe joins it after its check, its scans sent as a client sends them.
/// </summary>
internal sealed class InterfaceService : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("cliptest-interface").FullName;
    /// <summary>
    /// The Processor is built with the class but only initialised in the constructor, after the
    /// settings files exist. Dispose releases it before the folder is deleted.
    /// </summary>
    public Processor Processor { get; } = new Processor();
    public AppConfigService Config;
    public ServiceTests.Session Session { get; } = new ServiceTests.Session();
    /// <summary>
    /// These are the scan types a test passes to Join and Scan. Each keeps its own Id, which Scan
    /// sends as MessageSettingId.
    /// </summary>
    public readonly ScannerMessageSetting Order = new() { MessageType = ScannerMessageType.Order };
    public readonly ScannerMessageSetting Board = new() { MessageType = ScannerMessageType.Board };

    public InterfaceService(string productionInterface, params (string File, SettingsBase Settings)[] interfaceSettings)
    {
        // Settings, licences and demo backend data all go under Folder. These paths must be set
        // before LoadSettings and Init read them.
        SettingsBase.DefaultFolder = Folder;
        BELTEZALicenseProvider.LicenseDirectory = Path.Combine(Folder, "Licenses");
        SettingsBase.Write(new DORLELIO.Cliptest.Service.Backend.Demo.Settings { Path = Path.Combine(Folder, "DemoBackend") }, ServiceFile("DORLELIO.Cliptest.Service.Backend.Demo.settings"));
        foreach (var (file, settings) in interfaceSettings)
            SettingsBase.Write(settings, ServiceFile(file));
        // LoadSettings reads the configuration from the folder just set. The interface name is
        // saved into it before Init, so Init starts with that interface.
        Assert.True(Processor.LoadSettings(out Config, out _));
        Config.ProductionServerInterface = productionInterface;
        Config.Save();
        Assert.True(Processor.Init(Config, out var error), error);
    }

    public static string ServiceFile(string file) => Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", file);

    /// <summary>Board B1: clips 5, 7 and 9 (LED = address, description X + address).</summary>
    public List<Clip> SetBoard(Func<List<Clip>, Variant, IEnumerable<ClipToTest>> clipsToTest = null)
    {
        var clips = new[] { 5, 7, 9 }.Select(n => new Clip { Address = $"{n}", LED = n, Description = $"X{n}" }).ToList();
        // Starts from the processor's current master data and adds to it, so boards and variants
        // already stored stay.
        var data = Processor.GetMasterData();
        data.Boards.Add(new Board("B1") { Clips = clips });
        var kskType = new OrderType { Name = "T1" };
        var variant = new Variant { Name = "ORD1", KSKType = kskType };
        data.KSKTypes.Add(kskType);
        data.Variants.Add(variant);
        // Without a callback no ClipToTest is added, leaving the choice of clips to the interface.
        // The callback receives the new clips and variant ORD1 so it can link them.
        data.ClipsToTest.AddRange(clipsToTest?.Invoke(clips, variant) ?? Enumerable.Empty<ClipToTest>());
        var saved = Processor.SetMasterData(data);
        Assert.True(saved.Result == ResultCode.Ok, saved.Message);
        return clips;
    }

    public void Join(string workplace, params ScannerMessageSetting[] scans)
    {
        // GetOrCreateClient and Setup are private on Processor, so Call reaches them by
        // reflection. The client's required scans are replaced with the given ones before Setup
        // runs.
        var client = (ClientProcessor)Call("GetOrCreateClient", workplace, ClientType.ViewClient, Session);
        client.ClientSettings.ScannerMessageConfiguration.Required = scans.ToList();
        // Setup's fourth parameter is an out string. Reflection writes it back into this array, so
        // setup[3] holds the message shown when Setup returns false.
        var setup = new object[] { client.ClientId, client.ClientType, client.ClientSettings, null };
        Assert.True((bool)Call("Setup", setup), (string)setup[3]);
    }

    private object Call(string method, params object[] args)
        => typeof(Processor).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Processor, args);

    /// <summary>
    /// The message carries the type and Id of the setting the client joined with, and the same text
    /// as both Data and RawData.
    /// </summary>
    public Task Scan(string workplace, ScannerMessageSetting setting, string data) => Task.Run(() => Session.Send(new DataContainer(ProcessActions.ScannerMessage,
        Helper.Serialize(new ScannerMessage { MessageType = setting.MessageType, Data = data, RawData = data, Workplace = workplace, MessageSettingId = setting.Id }, false))));

    /// <summary>Waits for the client's running test, presses its clips and waits for it in the history.</summary>
    public (Test Running, Test Finished) PressAllClips(string workplace)
    {
        // Polls up to 10 s for the workplace's test to reach Running, reports each of its clips as
        // pressed through the receiver processor, then expects exactly one finished test in
        // history within 5 s.
        Assert.True(SpinWait.SpinUntil(() => Processor.GetTest(workplace)?.Status == TestStatus.Running, 10000), "no test started");
        var running = Processor.GetTest(workplace);
        foreach (var clip in running.Clips.ToList())
            Processor.GetReceiverProcessor().Clip_received(this, new ClipReceivedEventArgs(new ClipStatus { Address = clip.Address, State = ClipState.Pressed }));
        Assert.True(SpinWait.SpinUntil(() => Processor.GetHistoryTests(workplace).Any(), 5000), "test not finished");
        return (running, Processor.GetHistoryTests(workplace).Single());
    }

    public static void WaitFor(Func<bool> condition) => SpinWait.SpinUntil(condition, 10000);

    /// <summary>Waits for the interface's question to the station and answers it as the ViewClient does, with the dialog's result.</summary>
    public async Task Answer(RequestActions question, bool result)
    {
        // Received is copied with ToList before each search. The question must have arrived
        // exactly once and carry the expected RequestActions value.
        WaitFor(() => Session.Received.ToList().Any(c => c.ProcessAction == ProcessActions.ServiceUserInteractionRequired));
        var asked = Session.Received.ToList().Single(c => c.ProcessAction == ProcessActions.ServiceUserInteractionRequired);
        Assert.Equal(question, Helper.Deserialize<UserInteractionMessage>(asked.Data).Action);
        var answer = Helper.Serialize(new DialogMessage { Result = result, Username = "op" }, false);
        await Task.Run(() => Session.Send(new DataContainer(ProcessActions.UserInteractionAction,
            Helper.Serialize(new UserInteractionMessage(question, answer), false))));
    }

    public void Dispose()
    {
        Processor.Dispose();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// stubs/CeresServer on a port of its own, answering the orders given (ItemCode;BoardCode;TestType;LED,...) from a folder
/// of its own, and Ceres' default settings pointed at it.
/// </summary>
internal sealed class CeresStandIn : IAsyncDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("ceres").FullName;
    public CeresServer.CeresOptions Options { get; }
    public DORLELIO.Cliptest.Interface.Ceres.Settings Settings { get; } = DORLELIO.Cliptest.Interface.Ceres.Settings.GetDefaults();
    private readonly Microsoft.AspNetCore.Builder.WebApplication _server;

    private CeresStandIn(string orders)
    {
        // Both files live in this instance's own folder. The orders are written before Build, and
        // port 0 lets the server take a free port.
        Options = new CeresServer.CeresOptions { OrdersFile = Path.Combine(Folder, "orders.csv"), ResultsFile = Path.Combine(Folder, "results.jsonl") };
        File.WriteAllText(Options.OrdersFile, orders);
        _server = CeresServer.Program.Build(0, Options);
    }

    public static async Task<CeresStandIn> Start(string orders)
    {
        var ceres = new CeresStandIn(orders);
        await ceres._server.StartAsync();
        (ceres.Settings.Host, ceres.Settings.Port) = ("127.0.0.1", new Uri(ceres._server.Urls.First()).Port);
        return ceres;
    }

    public async ValueTask DisposeAsync()
    {
        await _server.StopAsync();
        await _server.DisposeAsync();
        Directory.Delete(Folder, true);
    }
}

public class ProductionInterfaceTests
{
    [Fact]
    public async Task BoardScan_ThroughNone_StartsTheTestWithTheBackendsClipsToTest_AndClipsFinishIt()
    {
        using var service = new InterfaceService("NONE");
        // Only the first two clips, 5 and 7, become clips to test for ORD1, so the running test
        // must hold exactly those and not clip 9.
        service.SetBoard((clips, variant) => clips.Take(2).Select(c => new ClipToTest(c, variant, string.Empty, new string[0]) { ClipId = c.Id, VariantId = variant.Id }));
        service.Join("WP-None", service.Order, service.Board);

        await service.Scan("WP-None", service.Order, "ORD1");
        await service.Scan("WP-None", service.Board, "B1");

        var (running, finished) = service.PressAllClips("WP-None");
        Assert.Equal(new[] { "5", "7" }, running.Clips.Select(c => c.Address));
        Assert.Equal(TestResult.IO, finished.Result);
        Assert.Contains(service.Session.Received, c => c.ProcessAction == ProcessActions.setstatusline);
    }

    [Fact]
    public async Task BoardScan_ThroughCeres_StartsTheTestWithTheOrdersLeds_TheResultIsCompletedAtCeres_AndSettingsApplyWithTheClientRegistered()
    {
        // The order line names LEDs 5 and 7 for ORD1 on B1, and SetBoard adds no clips to test
        // here, so the test's clips come from the orders file.
        await using var ceres = await CeresStandIn.Start("ORD1;B1;cliptest;5,7\n");
        using var service = new InterfaceService("Ceres", ("DORLELIO.Cliptest.Interface.Ceres.settings", ceres.Settings));
        service.SetBoard();
        service.Join("WP-Ceres", service.Order, service.Board);

        await service.Scan("WP-Ceres", service.Order, "ORD1");
        await service.Scan("WP-Ceres", service.Board, "B1");

        var (running, _) = service.PressAllClips("WP-Ceres");
        Assert.Equal(new[] { "5", "7" }, running.Clips.Select(c => c.Address));
        InterfaceService.WaitFor(() => File.Exists(ceres.Options.ResultsFile));
        var completed = JObject.Parse(Assert.Single(File.ReadAllLines(ceres.Options.ResultsFile)));
        // Completion is read from the results file: a single line with item code ORD1 and error
        // code 0.
        Assert.Equal(("ORD1", 0), ((string)completed.SelectToken("Item.ItemCode"), (int)completed.SelectToken("Process.ErrorCode")));

        var applied = await Task.Run(() => service.Processor.ApplyNewSettings(service.Config));
        Assert.True(applied.Code == ResultCode.Success, applied.Message);
    }

    [Fact]
    public async Task ClipNamedByCeresNotInTheMasterData_AsksTheStation_AndItsAnswerStartsTheTestAndWritesTheFile()
    {
        // LED 11 has no clip on B1. With the check and the file enabled, the station is asked at
        // the clip-test scan. Answering false still starts the test with 5 and 7, and the file
        // named by [Order]_[Board], here ORD1_B1.txt, lists 11.
        await using var ceres = await CeresStandIn.Start("ORD1;B1;cliptest;5,7,11\n");
        ceres.Settings.UnconfiguredClipsSettings = new DORLELIO.Cliptest.Base.DataTypes.Configs.UnconfiguredClipsSettings
            { CheckUnconfiguredClipsEnabled = true, CreateFileEnabled = true, FilePath = ceres.Folder, FileNamePattern = "[Order]_[Board].txt" };
        using var service = new InterfaceService("Ceres", ("DORLELIO.Cliptest.Interface.Ceres.settings", ceres.Settings));
        service.SetBoard();
        var clipTest = new ScannerMessageSetting { MessageType = ScannerMessageType.ClipTest };
        service.Join("WP-Ceres", service.Order, service.Board, clipTest);

        await service.Scan("WP-Ceres", service.Order, "ORD1");
        await service.Scan("WP-Ceres", service.Board, "B1");
        await service.Scan("WP-Ceres", clipTest, "CT");
        await service.Answer(RequestActions.ContinueOrEndTest, false);

        Assert.Equal(new[] { "5", "7" }, service.PressAllClips("WP-Ceres").Running.Clips.Select(c => c.Address));
        Assert.Equal("11", File.ReadAllText(Path.Combine(ceres.Folder, "ORD1_B1.txt")).Trim());
    }

    // DRARIVEX4 (030) on stubs/FacilityServer, whose process for B1 names clip 11, which the master data lacks
    [Fact]
    public async Task ClipNamedByTheFacilityNotInTheMasterData_AsksTheStation_AndItsAnswerStartsTheTestAndWritesTheFile()
    {
        // A free port is found as elsewhere: bind port 0, read it, release it. The OPC UA server
        // is then started on that URL.
        var folder = Directory.CreateTempSubdirectory("facility").FullName;
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        port.Start();
        var url = $"opc.tcp://127.0.0.1:{((System.Net.IPEndPoint)port.LocalEndpoint).Port}";
        port.Stop();
        using var facility = new FacilityServer.FacilityOpcServer { ProcessesFile = Path.Combine(folder, "processes.csv"), ResultsFile = Path.Combine(folder, "results.xml") };
        File.WriteAllText(facility.ProcessesFile, "B1;ORD1;ClipTest;5,7,11\n");
        facility.Start(url);
        var settings = new DORLELIO.Cliptest.Interface.DRARIVEX4.Settings { ConnectionString = $"{url};operator;secret", CriticalEventsFileSettings = new(),
            UnconfiguredClipsSettings = new() { CheckUnconfiguredClipsEnabled = true, CreateFileEnabled = true, FilePath = folder, FileNamePattern = "[Order]_[Board].txt" } };
        using var service = new InterfaceService("DRARIVEX4", ("DORLELIO.Cliptest.Interface.DRARIVEX4.settings", settings));
        service.SetBoard();
        // The station joins with only a board scan. The order comes from the facility's process
        // line for B1, ORD1, which the file name ORD1_B1.txt confirms.
        service.Join("WP-D4", service.Board);

        await service.Scan("WP-D4", service.Board, "B1");
        await service.Answer(RequestActions.RequestUserInteraction, false);

        Assert.Equal(new[] { "5", "7" }, service.PressAllClips("WP-D4").Running.Clips.Select(c => c.Address));
        Assert.Equal("11", File.ReadAllText(Path.Combine(folder, "ORD1_B1.txt")).Trim());
        Directory.Delete(folder, true);
    }

    [Fact]
    public async Task OrderScan_ThroughZallalor_StartsTheTestWithTheWorkList_AndTheResultGoesToKrosy()
    {
        var dir = Directory.CreateTempSubdirectory("krosy").FullName;
        // The work list for ORD1 names X7 and then X5, the descriptions of clips 7 and 5. The
        // running test holds them as addresses 5 and 7.
        File.WriteAllText(Path.Combine(dir, "data.csv"), "ORD1;B1;X7,X5\n");
        using var server = new KrosyServer.Server(0, Path.Combine(dir, "data.csv"), Path.Combine(dir, "results.xml"));
        var settings = new DORLELIO.Cliptest.Interface.Zallalor.Settings { Host = "127.0.0.1", Port = server.Port, ReceiveTimeoutMs = 5000, SendTimeoutMs = 5000, KrosyAnswerEndIdentifier = "</krosy>" };
        using var service = new InterfaceService("CONTOSO WIRING", ("DORLELIO.Cliptest.Interface.Zallalor.settings", settings));
        service.SetBoard();
        service.Join("WP-Krosy", service.Order);

        await service.Scan("WP-Krosy", service.Order, "ORD1");

        var (running, _) = service.PressAllClips("WP-Krosy");
        Assert.Equal(new[] { "5", "7" }, running.Clips.Select(c => c.Address));
        var results = Path.Combine(dir, "results.xml");
        InterfaceService.WaitFor(() => File.Exists(results));
        var result = XElement.Parse(File.ReadAllText(results));
        // The result sent back names the workplace as device and the order as intksk, and gives
        // the passed result as "true".
        Assert.Equal(("WP-Krosy", "ORD1", "true"), ((string)result.Attribute("device"), (string)result.Attribute("intksk"), (string)result.Attribute("result")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public async Task NonJitAndR2D2_KeepTheirOwnSettingsThroughInit()
    {
        var nonJit = DORLELIO.Cliptest.Interface.NonJIT.Settings.GetDefaults();
        nonJit.ConnectionString = "data source=127.0.0.1,1;initial catalog=facility";
        var r2d2 = DORLELIO.Cliptest.Interface.R2D2.Settings.GetDefaults();
        r2d2.SimulationEnabled = true;
        r2d2.CriticalEventsFileSettings = new() { Enabled = true, FilePath = "ce", FileNamePattern = "[ID].txt", LinePattern = "[CriticalEventClipLED]", MaxFiles = 3 };
        // Settings for two interfaces are written. The service starts with the NonJIT one and
        // switches to R2D2 through ApplyNewSettings. Afterwards both files must still hold the
        // values written here.
        using var service = new InterfaceService("DRARIVEX NonJIT", ("DORLELIO.Cliptest.Interface.NonJIT.settings", nonJit), ("DORLELIO.Cliptest.Interface.R2D2.settings", r2d2));
        service.Config.ProductionServerInterface = "R2D2";
        Assert.Equal(ResultCode.Success, (await Task.Run(() => service.Processor.ApplyNewSettings(service.Config))).Code);

        Assert.Equal(nonJit.ConnectionString, SettingsBase.Read<DORLELIO.Cliptest.Interface.NonJIT.Settings>(InterfaceService.ServiceFile("DORLELIO.Cliptest.Interface.NonJIT.settings")).CurrentSettings.ConnectionString);
        var r2d2Read = SettingsBase.Read<DORLELIO.Cliptest.Interface.R2D2.Settings>(InterfaceService.ServiceFile("DORLELIO.Cliptest.Interface.R2D2.settings")).CurrentSettings;
        Assert.True(r2d2Read.SimulationEnabled);
        var ce = r2d2Read.CriticalEventsFileSettings;
        Assert.Equal((true, "ce", "[ID].txt", "[CriticalEventClipLED]", 3), (ce.Enabled, ce.FilePath, ce.FileNamePattern, ce.LinePattern, ce.MaxFiles));
    }

    [Fact]
    public void NextStartPurge_RemovesTheOldEntriesFromTheBackend_AndTurnsToByTrigger()
    {
        using (var first = new InterfaceService("NONE"))
        {
            // Only the first clip's ClipToTest, LED 5, has a CreateTime a year back. After the
            // purge set for the next start, only LEDs 7 and 9 must remain for ORD1.
            first.SetBoard((clips, variant) => clips.Select((c, i) => new ClipToTest(c, variant, string.Empty, new string[0]) { ClipId = c.Id, VariantId = variant.Id, CreateTime = i == 0 ? DateTime.UtcNow.AddYears(-1) : DateTime.UtcNow }));
            first.Config.PurgeSettings = new PurgeConfiguration(0, 30, PurgeStartTypes.NextStart) { Elements = { new PurgeElement(PurgeElementTypes.ClipsToTest, true) } };
            first.Config.Save();
            // The first processor is disposed, and a second one inits from the saved configuration
            // in the same folder. That init is the next start that runs the purge.
            first.Processor.Dispose();

            var next = new Processor();
            Assert.True(Processor.LoadSettings(out var config, out _));
            Assert.True(next.Init(config, out var error), error);

            Assert.Equal(new[] { 7, 9 }, next.GetMasterData().ClipsToTest.Where(c => c.Variant.Name == "ORD1").Select(c => c.Clip.LED).OrderBy(l => l));
            Assert.True(Processor.LoadSettings(out config, out _));
            // After the purge has run, the saved configuration's purge start type reads back as
            // ByTrigger.
            Assert.Equal(PurgeStartTypes.ByTrigger, config.PurgeSettings.StartType);
            next.Dispose();
        }
    }
}
