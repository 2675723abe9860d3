/*
 * Starts the service Processor once per test class in a temp folder that holds its settings, its
 * licence folder and the demo backend's data. Tests then check configuration, plug-in loading,
 * status, subscription, master data, import and maintenance mode against it. Tests in a class
 * share the fixture, so a test that changes shared state, such as the configured port, puts it
 * back. Tests that need the static processor start a ServiceRuntime, then stop it and release the
 * instance. ClipTestTests gets its own fixture instance, adds a client straight into the
 * processor's client list, and drives a clip test from its start request through the received
 * clips to the stored counters.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;
using DORLELIO.Licensing.Core;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests;

/// <summary>
/// The service runtime started as the service starts it, on settings, licences and demo backend data in a
/// temp folder.
/// </summary>
public sealed class ServiceFixture : IDisposable
{
    /// <summary>
    /// Unique for each fixture instance, so each test class has its own settings, licences and
    /// backend data, all deleted in Dispose.
    /// </summary>
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "cliptest-service-" + Guid.NewGuid().ToString("N"));
    public Processor Processor { get; } = new Processor();
    /// <summary>
    /// Filled by LoadSettings in the constructor; tests change it, and Save persists it for the
    /// next LoadSettings.
    /// </summary>
    public AppConfigService Config;

    public ServiceFixture()
    {
        // Both static paths must point into the temp folder before anything loads settings or
        // licences; with nothing placed in the licence folder the service runs unlicensed, which
        // the subscribe tests expect.
        SettingsBase.DefaultFolder = Folder;
        BELTEZALicenseProvider.LicenseDirectory = Path.Combine(Folder, "Licenses");
        // Written before LoadSettings, so the demo backend keeps its data in DemoBackend inside
        // the temp folder.
        SettingsBase.Write(new DORLELIO.Cliptest.Service.Backend.Demo.Settings { Path = Path.Combine(Folder, "DemoBackend") },
            Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Service.Backend.Demo.settings"));
        // On the empty folder, LoadSettings writes the configuration with defaults, which the
        // first test checks.
        Assert.True(Processor.LoadSettings(out Config, out _));
        Assert.True(Processor.Init(Config, out var error), error);
    }

    public void Dispose()
    {
        // The processor is disposed before its folder is deleted.
        Processor.Dispose();
        Directory.Delete(Folder, true);
    }
}

public class ServiceTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public ServiceTests(ServiceFixture service) => _service = service;

    private Processor Processor => _service.Processor;

    [Fact]
    public void Configuration_IsWrittenWithDefaultsOnFirstStart_AndReadOnTheNext()
    {
        // The folder started empty, so the file exists only because the first start wrote it.
        Assert.True(File.Exists(AppConfigService.FilePath));
        Assert.Equal(50183, _service.Config.ClientInterfacePort);
        Assert.Equal("NONE", _service.Config.ProductionServerInterface);

        // Changed, saved and read back through a separate LoadSettings, then restored and saved so
        // later tests in this class see the default port again.
        _service.Config.ClientInterfacePort = 50999;
        _service.Config.Save();
        Assert.True(Processor.LoadSettings(out var again, out _));
        Assert.Equal(50999, again.ClientInterfacePort);
        _service.Config.ClientInterfacePort = 50183;
        _service.Config.Save();
    }

    [Fact]
    public void ServiceRuntime_StartsTheProcessor_AndStopReleasesIt()
    {
        // A runtime separate from the fixture's Processor; its Start sets up the static instance
        // that GetInstance returns.
        var runtime = new ServiceRuntime();
        Assert.True(runtime.Start(_service.Config));
        var started = StaticProcessor.GetInstance();
        Assert.True(started.InitComplete);

        runtime.Stop("test");
        // After Stop, GetInstance no longer returns the started processor; ReleaseInstance then
        // releases whatever instance is current, so no static processor outlives the test.
        Assert.NotSame(started, StaticProcessor.GetInstance());
        StaticProcessor.ReleaseInstance("test");
    }

    [Fact]
    public void PlugIns_AreLoadedFromTheServiceFolder()
    {
        Assert.True(Processor.InitComplete);
        // At least one test mode with a name shows that plug-ins were loaded.
        Assert.Contains(Processor.GetAvailableTestModes(), m => m.Name != null);
        var status = Processor.GetServiceStatus();
        // The production interface entry names NONE, the default asserted in the first test.
        Assert.Contains(status.StatusMessages, m => m?.Description == StatusMessageDescriptions.ProductionInterface && m.Name == "NONE");
    }

    [Fact]
    public void ServiceStatus_NamesTheLevelOfTheLatestErrors()
    {
        // The status's errors entry is expected to carry this message, prefixed by its level,
        // under the latest-errors key.
        Logger.Log(LogLevels.Error, "latest error of the status test");
        var errors = Processor.GetServiceStatus().StatusMessages.Single(m => m?.Description == StatusMessageDescriptions.Errors);
        Assert.Contains(errors.StatusDetails, d => d.Key == StatusDetailKeys.ServiceLatestErrors && d.Value == "Error: latest error of the status test");
    }

    [Fact]
    public void Subscribe_Unlicensed_IsAnsweredNotLicensed_AndMasterClientGetsUnlicensedStatus()
    {
        // Unlicensed, a view client with a session gets null and NotLicensed.
        Assert.Null(Processor.Subscribe("WP1", ClientType.ViewClient, new Session(), out var error));
        Assert.Equal(ErrorCode.NotLicensed, error.ErrorCode);

        // A master client with a null session is still accepted here, and its status reports the
        // licence service as False.
        var master = Processor.Subscribe("Configurator", ClientType.Master, null, out error);
        var service = master.GetServiceStatus().StatusMessages.First(m => m?.Description == StatusMessageDescriptions.Service);
        Assert.Equal("False", service.StatusDetails.First(d => d.Key == StatusDetailKeys.ServiceLicenseService).Value);
    }

    [Fact]
    public void Subscribe_WithoutSession_IsAnsweredWithTheCodesError()
    {
        // Under the same unlicensed state, a missing session yields GeneralError with
        // NoSessionGiven, not NotLicensed, so the session is checked first.
        Assert.Null(Processor.Subscribe("WP1", ClientType.ViewClient, null, out var error));
        Assert.Equal(ErrorCode.GeneralError, error.ErrorCode);
        Assert.Equal("NoSessionGiven", error.Message);
    }

    [Fact]
    public void MasterData_IsSavedAndReadBackThroughTheDemoBackend()
    {
        var board = new Board("B-Test") { Clips = { new Clip { Address = "1", Name = "C1" }, new Clip { Address = "2", Name = "C2" } } };
        // Starts from the stored master data, so earlier boards stay, and adds a board, a KSK type
        // and a variant of that type.
        var data = Processor.GetMasterData();
        data.Boards.Add(board);
        var kskType = new OrderType { Name = "KSK-Test" };
        data.KSKTypes.Add(kskType);
        data.Variants.Add(new Variant { Name = "V-Test", KSKType = kskType });

        var saved = Processor.SetMasterData(data);
        // On failure, the assert message shows the result's message and exception.
        Assert.True(saved.Result == ResultCode.Ok, saved.Message + saved.Exception);

        var read = Processor.GetMasterData();
        Assert.Equal(new[] { "1", "2" }, read.Boards.Single(b => b.Title == "B-Test").Clips.Select(c => c.Address).OrderBy(a => a));
        Assert.Contains(read.Variants, v => v.Name == "V-Test");
    }

    /// <summary>The import action run once against the service's processor, as the eventing runs it.</summary>
    private void Import(ImportMasterDataConfiguration configuration)
    {
        // The import action needs the runtime's static processor, so a runtime is started just for
        // it and is stopped and released in finally, even if the action throws.
        var runtime = new ServiceRuntime();
        Assert.True(runtime.Start(_service.Config));
        try
        {
            new ActionImportMasterData(Guid.NewGuid(), "Cliptest", "Cliptest", configuration, Guid.NewGuid(), "import").Execute(new FeatureProviderEventArgs(null));
        }
        finally
        {
            runtime.Stop("test");
            StaticProcessor.ReleaseInstance("test");
        }
    }

    [Fact]
    public void ImportMasterData_TakesAndArchivesTheFilesWithTheVariantsHeader()
    {
        var folder = Directory.CreateDirectory(Path.Combine(_service.Folder, "Import-" + Guid.NewGuid().ToString("N"))).FullName;
        // The first line is '#' followed by the variants header constant, then one
        // semicolon-separated variant line.
        File.WriteAllLines(Path.Combine(folder, "line1_variants.csv"), new[] { "#" + DORLELIO.Cliptest.Base.DataTypes.Constants.MasterDataVariantsHeader, "V-Import;K-Import;imported;p1" });

        Import(new ImportMasterDataConfiguration { MasterdataFolder = folder, ImportVariants = true, NumberBackupFiles = 1 });

        // After the import the file has left the folder, and exactly one copy sits in archived,
        // named after the original with an underscore and a suffix.
        Assert.False(File.Exists(Path.Combine(folder, "line1_variants.csv")));
        Assert.StartsWith("line1_variants.csv_", Path.GetFileName(Assert.Single(Directory.GetFiles(Path.Combine(folder, "archived")))));
    }

    [Fact]
    public void ImportMasterData_KeepsOnlyTheNewestArchivedFiles()
    {
        var folder = Directory.CreateDirectory(Path.Combine(_service.Folder, "Import-" + Guid.NewGuid().ToString("N"))).FullName;
        var archived = Directory.CreateDirectory(Path.Combine(folder, "archived")).FullName;
        // Three archived files with the same base name and suffixes that sort in age order; no new
        // file is put into the import folder.
        foreach (var stamp in new[] { "20240101080000000", "20240102080000000", "20240103080000000" })
            File.WriteAllLines(Path.Combine(archived, "line1_variants.csv_" + stamp), new[] { "#" + DORLELIO.Cliptest.Base.DataTypes.Constants.MasterDataVariantsHeader, "V-Old;K-Old;old;p1" });

        Import(new ImportMasterDataConfiguration { MasterdataFolder = folder, ImportVariants = true, NumberBackupFiles = 2 });

        // With NumberBackupFiles at 2, the file whose suffix sorts first is removed and the two
        // that sort last remain.
        Assert.Equal(new[] { "line1_variants.csv_20240102080000000", "line1_variants.csv_20240103080000000" }, Directory.GetFiles(archived).Select(Path.GetFileName).OrderBy(n => n));
    }

    [Fact]
    public void MaintenanceMode_IsSetAndReset()
    {
        // While maintenance mode is set, GetReceiverProcessor returns null; after the reset it
        // returns a processor again, and the mode is left reset for the other tests.
        Processor.SetMaintainanceMode();
        Assert.True(Processor.IsMaintainanceMode);
        Assert.Null(Processor.GetReceiverProcessor());
        Processor.ResetMaintainanceMode();
        Assert.False(Processor.IsMaintainanceMode);
        Assert.NotNull(Processor.GetReceiverProcessor());
    }

    /// <summary>
    /// A minimal ISessionProcessor: everything sent to the client is recorded in Received, Send
    /// raises ClientMessageReceived as if the client had sent the container, and the other members
    /// do nothing or return null.
    /// </summary>
    internal sealed class Session : ISessionProcessor
    {
        public string SessionId { get; } = Guid.NewGuid().ToString();
        public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
        public List<DataContainer> Received { get; } = new List<DataContainer>();
        public System.Xml.Linq.XElement SendDataToServer(System.Xml.Linq.XElement data) => null;
        public void SendDataToClient(object sender, DataExchangeEventArgs e) => Received.Add(e.Data);
        public System.Xml.Linq.XElement Subscribe(System.Xml.Linq.XElement data) => null;
        public void Unsubscribe() { }
        public void WriteXml(System.Xml.XmlWriter writer) { }
        public void Dispose() { }
        public void Send(DataContainer container) => ClientMessageReceived?.Invoke(this, new ClientMessageEventArgs(container));
    }
}

/// <summary>
/// A clip test on a service of its own (its finished test holds master data changes back for 5 s).
/// </summary>
public class ClipTestTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture _service;

    public ClipTestTests(ServiceFixture service) => _service = service;

    private Processor Processor => _service.Processor;

    /// <summary>
    /// Unlicensed, the service takes no client (see above); the client is put in as a licensed service
    /// would have registered it.
    /// </summary>
    private ClientProcessor AddLicensedClient(string clientId)
    {
        // Builds a view client with default settings and its workplace set to the client id. The
        // cast requires GetClients to return a List<ClientProcessor>, and the Add only reaches the
        // processor if that list is its own.
        var settings = ClientSettings.GetDefaults();
        settings.Processing.Workplace = clientId;
        var client = new ClientProcessor(clientId, settings, Processor, ClientType.ViewClient);
        ((List<ClientProcessor>)Processor.GetClients()).Add(client);
        return client;
    }

    [Fact]
    public void ClipTest_StartedForABoard_ReceivedClipsFinishIt_AndTheCountersAreStoredAndReset()
    {
        var data = Processor.GetMasterData();
        // A board with the two clips 11 and 12 is added to the stored master data.
        data.Boards.Add(new Board("B-Clip") { Clips = { new Clip { Address = "11" }, new Clip { Address = "12" } } });
        Assert.Equal(ResultCode.Ok, Processor.SetMasterData(data).Result);
        var client = AddLicensedClient("WP-Clip");
        var session = new ServiceTests.Session();
        // The session is attached so that messages sent to this client are recorded.
        client.Add(session);

        var finished = new ManualResetEventSlim();
        // Sets the event once the test reports Finished; the handler stays subscribed on the
        // fixture's processor.
        Processor.SubscribeTestProcessorTestChanged((s, e) => { if (e.Test.Status == TestStatus.Finished) finished.Set(); });
        Processor.HandleActionTestStart(new ProductionInterfaceRequestEventArgs(new ProductionInterfaceRequest { ClientID = "WP-Clip", WorkPlace = "WP-Clip", Board = "B-Clip", ProcessStatus = TestType.ClipTest }));
        // The test may only appear after the call returns, so this waits up to 5 s for it.
        SpinWait.SpinUntil(() => Processor.GetTest("WP-Clip") != null, 5000);
        Assert.Equal(TestStatus.Running, Processor.GetTest("WP-Clip").Status);

        var receiver = Processor.GetReceiverProcessor();
        // Pressing clip 11 marks it Tested while 12 is still open; pressing 12, the last clip,
        // lets the test finish.
        receiver.Clip_received(this, new ClipReceivedEventArgs(new ClipStatus { Address = "11", State = ClipState.Pressed }));
        Assert.Equal(ClipTestState.Tested, Processor.GetTest("WP-Clip").Clips.Single(c => c.Address == "11").TestState);
        receiver.Clip_received(this, new ClipReceivedEventArgs(new ClipStatus { Address = "12", State = ClipState.Pressed }));

        Assert.True(finished.Wait(5000));
        var test = Processor.GetHistoryTests("WP-Clip").Single();
        // With both clips pressed the result is IO, and the client's IO counter is 1.
        Assert.Equal(TestResult.IO, test.Result);
        Assert.Contains(session.Received, c => c.ProcessAction == ProcessActions.TestFinished);
        // The ServiceStartTest message carries the serialized test, with the same id as the
        // history entry.
        Assert.Equal(test.Id, Helper.Deserialize<Test>(session.Received.First(c => c.ProcessAction == ProcessActions.ServiceStartTest).Data).Id);
        Assert.Contains(session.Received, c => c.ProcessAction == ProcessActions.TestChanged && Helper.Deserialize<TestUpdate>(c.Data).Clips.Single(k => k.Address == "11").TestState == ClipTestState.Tested);
        var counter = Processor.GetCounters().Single(c => c.ClientId == "WP-Clip");
        Assert.Equal(1, counter.ClipTestsIO);

        // After ResetCounter, GetCounters reports the client's IO count as 0.
        Processor.ResetCounter(counter);
        Assert.Equal(0, Processor.GetCounters().Single(c => c.ClientId == "WP-Clip").ClipTestsIO);
    }
}
