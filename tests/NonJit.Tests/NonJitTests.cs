/*
 * Drives the NonJIT production interface against the FAC database of a SqlServerStandIn seeded
 * from a script, with settings and licences kept in a per-test temporary folder that Dispose
 * removes. The first test goes through the full Processor. It writes settings, loads the
 * configuration, names the interface, stores master data and registers a client. It then inserts a
 * process request for the client's workplace, presses the clips, and reads back the written result
 * and an error log row. The other two tests build a LepsnjProcessor directly through
 * RegisteredLepsnj and watch its events while changing the request rows.
 */
using System.Data;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;
using DORLELIO.Licensing.Core;

namespace Cliptest.Tests;

/// <summary>
/// The NonJIT interface (033) loaded by the service runtime as its configured production interface, on the facility
/// database of the SQL Server stand-in (stubs/SqlServer/Facility.sql).
/// </summary>
public sealed class NonJitTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "cliptest-nonjit-" + Guid.NewGuid().ToString("N"));
    private readonly SqlServerStandIn _sqlServer = new("FAC=stubs/SqlServer/Facility.sql");
    private readonly Processor _processor = new();

    /// <summary>
    /// The processor is disposed while the database it was initialised on still exists; the folder
    /// goes last with everything in it.
    /// </summary>
    public void Dispose()
    {
        _processor.Dispose();
        _sqlServer.Dispose();
        Directory.Delete(_folder, true);
    }

    private List<object[]> Query(string sql, params object[] values) => _sqlServer.Query("FAC", sql, values);

    [Fact]
    public void FacilityRequest_StartsTheTestOfItsWorkplace_TheResultGoesBack_AndErrorsAreLoggedInTheFacility()
    {
        // Settings and the licence folder are pointed into the temporary folder before anything
        // reads them.
        SettingsBase.DefaultFolder = _folder;
        BELTEZALicenseProvider.LicenseDirectory = Path.Combine(_folder, "Licenses");
        SettingsBase.Write(new DORLELIO.Cliptest.Service.Backend.Demo.Settings { Path = Path.Combine(_folder, "DemoBackend") },
            Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Service.Backend.Demo.settings"));
        var settings = DORLELIO.Cliptest.Interface.NonJIT.Settings.GetDefaults();
        settings.ConnectionString = _sqlServer.ConnectionString("FAC");
        settings.AddCliptestLogMessagesToDatabase = true;
        SettingsBase.Write(settings, Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.NonJIT.settings"));
        // LoadSettings reads the configuration from the settings just written; the interface name
        // is then set on it before Init.
        Assert.True(Processor.LoadSettings(out var config, out _));
        config.ProductionServerInterface = "DRARIVEX NonJIT";
        Assert.True(_processor.Init(config, out var error), error);
        var data = _processor.GetMasterData();
        var orderType = new OrderType("T-1", "");
        var board = new Board("B-NJ") { Clips = { new Clip("11", 1) { KSKType = orderType }, new Clip("12", 2) { KSKType = orderType } } };
        var variant = new Variant("V-1", "", orderType);
        data.Boards.Add(board);
        data.Variants.Add(variant);
        data.KSKTypes.Add(orderType);
        data.ClipsToTest.AddRange(board.Clips.Select(c => new ClipToTest(c, variant, null, null)));
        Assert.Equal(ResultCode.Ok, _processor.SetMasterData(data).Result);
        // Unlicensed, the service takes no client: it is put in as a licensed service would have registered it,
        // online with a session; applying the settings registers the online clients with the interface.
        var client = new ClientProcessor("C-NJ", ClientSettings.GetDefaults(), _processor, ClientType.ViewClient);
        client.ClientSettings.Processing.Workplace = "WP-NJ";
        client.Add(new Session());
        ((List<ClientProcessor>)_processor.GetClients()).Add(client);
        _processor.ApplyNewSettings(config, true);

        // A request row with status 0 for workplace WP-NJ, variant V-1 and type T-1, together with
        // parameter 1 holding the name OrderComing and parameter 2 the board B-NJ, is what the
        // interface must pick up.
        Query("INSERT INTO COM_FAC.ProcessRequest (NameByFacility, ScanCode, OrderVariant, OrderType, ProcessStatus) VALUES ('WP-NJ', 'SC-1', 'V-1', 'T-1', 0)");
        Query("INSERT INTO COM_FAC.Parameters (NameByFacility, ScanCode, ParameterKey, Value) VALUES ('WP-NJ', 'SC-1', 1, @p0), ('WP-NJ', 'SC-1', 2, 'B-NJ')",
            nameof(ProductionInterfaceProcessStatus.OrderComing));

        // The interface must start a clip test for client C-NJ, the client at WP-NJ, within 15
        // seconds.
        Assert.True(SpinWait.SpinUntil(() => _processor.GetTest("C-NJ")?.Status == TestStatus.Running, 15000));
        Assert.Equal(TestType.ClipTest, _processor.GetTest("C-NJ").Type);
        var receiver = _processor.GetReceiverProcessor();
        receiver.Clip_received(this, new ClipReceivedEventArgs(new ClipStatus { Address = "11", State = ClipState.Pressed }));
        receiver.Clip_received(this, new ClipReceivedEventArgs(new ClipStatus { Address = "12", State = ClipState.Pressed }));

        List<object[]> finished = null;
        // The lambda stores each poll's rows so the one finished row can be read after the wait.
        Assert.True(SpinWait.SpinUntil(() => (finished = Query("SELECT Result FROM COM_FAC.ProcessRequest WHERE Finished IS NOT NULL")).Count == 1, 15000));
        // The Result column written back must equal the numeric result of the client's single
        // finished test.
        Assert.Equal((int)_processor.GetHistoryTests("C-NJ").Single().Result, finished[0][0]);

        Logger.Log(LogLevels.Error, "Clip 12 stuck");
        // With AddCliptestLogMessagesToDatabase set, an error logged in the service must appear as
        // a row in LEP_HIS.ErrorLog.
        Assert.True(SpinWait.SpinUntil(() => Query("SELECT 1 FROM LEP_HIS.ErrorLog WHERE ErrorTextUser = 'Clip 12 stuck'").Count == 1, 10000));
    }

    [Fact]
    public void HeadData_AfterPollingIsStoppedAndStartedAgain_IsHandledByOneConsumer()
    {
        // Each registration and settings reload stops head polling and starts it again.
        using var lepsnj = RegisteredLepsnj();
        // Two more settings checks on top of the registration restart polling twice more.
        lepsnj.CheckSettingsChanged(null);
        lepsnj.CheckSettingsChanged(null);
        var threads = new System.Collections.Concurrent.ConcurrentQueue<int>();
        lepsnj.TestStart += (_, _) => threads.Enqueue(Environment.CurrentManagedThreadId);
        lepsnj.TestInProcess += (_, _) => threads.Enqueue(Environment.CurrentManagedThreadId);

        Query("INSERT INTO COM_FAC.ProcessRequest (NameByFacility, ScanCode, OrderVariant, OrderType, ProcessStatus) VALUES ('WP-NJ', 'SC-1', 'V-1', 'T-1', @p0)",
            (int)ProductionInterfaceProcessStatus.OrderComing);
        Query("INSERT INTO COM_FAC.Parameters (NameByFacility, ScanCode, ParameterKey, Value) VALUES ('WP-NJ', 'SC-1', 1, @p0), ('WP-NJ', 'SC-1', 2, 'B-NJ')",
            nameof(ProductionInterfaceProcessStatus.OrderComing));
        // Each round waits for the i-th event, then flips the status: odd rounds set ClipStart and
        // even rounds OrderComing. For example, round 1 waits for the event raised by the initial
        // insert and then sets ClipStart.
        for (var i = 1; i <= 6; i++)
        {
            Assert.True(SpinWait.SpinUntil(() => threads.Count == i, 10000));
            Query("UPDATE COM_FAC.ProcessRequest SET ProcessStatus = @p0",
                (int)(i % 2 == 1 ? ProductionInterfaceProcessStatus.ClipStart : ProductionInterfaceProcessStatus.OrderComing));
        }
        // Six updates after the first event give seven events in all.
        Assert.True(SpinWait.SpinUntil(() => threads.Count == 7, 10000));
        // Every event came on one thread, so only one polling consumer survived the restarts.
        Assert.Single(threads.Distinct());
    }

    [Fact]
    public void QuitHeadRequestNio_ReportsTheRequestAsNotOk()
    {
        using var lepsnj = RegisteredLepsnj();
        var started = 0;
        lepsnj.TestStart += (_, _) => Interlocked.Increment(ref started);

        Query("INSERT INTO COM_FAC.ProcessRequest (NameByFacility, ScanCode, OrderVariant, OrderType, ProcessStatus) VALUES ('WP-NJ', 'SC-1', 'V-1', 'T-1', 0)");
        Query("INSERT INTO COM_FAC.Parameters (NameByFacility, ScanCode, ParameterKey, Value) VALUES ('WP-NJ', 'SC-1', 1, @p0), ('WP-NJ', 'SC-1', 2, 'B-NJ')",
            nameof(ProductionInterfaceProcessStatus.OrderComing));
        Assert.True(SpinWait.SpinUntil(() => started == 1, 10000));
        lepsnj.QuitHeadRequestNIO("WP-NJ", ProductionInterfaceProcessStatus.pisSKIPPED);

        // Read without waiting, so QuitHeadRequestNIO must have written the finished row before it
        // returned.
        var finished = Query("SELECT Result FROM COM_FAC.ProcessRequest WHERE Finished IS NOT NULL");
        // A skipped request is reported with the NIO result.
        Assert.Equal((int)TestResult.NIO, Assert.Single(finished)[0]);
    }

    /// <summary>The NonJIT interface on its own, initialised on the facility database, with client C-NJ registered at WP-NJ.</summary>
    private DORLELIO.Cliptest.Interface.NonJIT.LepsnjProcessor RegisteredLepsnj()
    {
        SettingsBase.DefaultFolder = _folder;
        var settings = DORLELIO.Cliptest.Interface.NonJIT.Settings.GetDefaults();
        settings.ConnectionString = _sqlServer.ConnectionString("FAC");
        SettingsBase.Write(settings, Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.NonJIT.settings"));
        var lepsnj = new DORLELIO.Cliptest.Interface.NonJIT.LepsnjProcessor();
        Assert.True(lepsnj.Init(null, out var error), error);
        var clientSettings = ClientSettings.GetDefaults();
        clientSettings.Processing.Workplace = "WP-NJ";
        // Registers C-NJ with workplace WP-NJ, the workplace the tests' request rows name.
        lepsnj.RegisterClient("C-NJ", clientSettings);
        return lepsnj;
    }

    /// <summary>
    /// An ISessionProcessor that does nothing, so the client in the first test counts as having a
    /// session.
    /// </summary>
    private sealed class Session : ISessionProcessor
    {
        public string SessionId { get; } = Guid.NewGuid().ToString();
        public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
        public System.Xml.Linq.XElement SendDataToServer(System.Xml.Linq.XElement data) => null;
        public void SendDataToClient(object sender, DataExchangeEventArgs e) { }
        public System.Xml.Linq.XElement Subscribe(System.Xml.Linq.XElement data) => null;
        public void Unsubscribe() { }
        public void WriteXml(System.Xml.XmlWriter writer) { }
        public void Dispose() { }
    }
}
