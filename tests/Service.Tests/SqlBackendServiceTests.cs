/*
 * Runs the service runtime twice against the SQL Server fixture to check that the SQL backend
 * keeps master data and test results in a real database. The constructor points the settings
 * folder and the licence directory at a fresh temp folder. It then writes the backend's settings
 * file with the fixture's connection string before any Processor exists, so each Init finds it.
 * Start saves BackendName into the service config and initialises a Processor. The test disposes
 * its first Processor before starting a second, so anything the second reports must have been read
 * back from the database.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using System.Xml.Linq;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;
using DORLELIO.Licensing.Core;

namespace Cliptest.Tests;

/// <summary>
/// The service runtime with BackendName SqlBackend, its connection string at the SQL Server stand-in (stubs/SqlServer).
/// </summary>
public class SqlBackendServiceTests : IClassFixture<SqlServerStandIn>, IDisposable
{
    /// <summary>
    /// Shared by all tests of the class through the xunit class fixture; it supplies the connection
    /// string and runs the direct SQL queries that check what the backend wrote.
    /// </summary>
    private readonly SqlServerStandIn _server;
    /// <summary>
    /// A new GUID for each test instance, so settings and licence files of different tests never
    /// mix.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "cliptest-sqlservice-" + Guid.NewGuid().ToString("N"));

    public SqlBackendServiceTests(SqlServerStandIn server)
    {
        _server = server;
        // DefaultFolder and LicenseDirectory are static, so every test instance must reset them to
        // its own folder before a Processor reads any settings.
        SettingsBase.DefaultFolder = _folder;
        BELTEZALicenseProvider.LicenseDirectory = Path.Combine(_folder, "Licenses");
        // Written under the DefaultFolder set just above, so the backend gets the fixture's
        // connection string when Init runs.
        SettingsBase.Write(new DORLELIO.Cliptest.Service.Backend.Settings { ConnectionString = server.ConnectionString() },
            Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Service.Backend.Sql.settings"));
    }

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// The config is saved with BackendName set before Init, and asserting here puts Init's error
    /// text into a failing test's message.
    /// </summary>
    private static Processor Start()
    {
        var processor = new Processor();
        Assert.True(Processor.LoadSettings(out AppConfigService config, out _));
        config.BackendName = "SqlBackend";
        config.Save();
        Assert.True(processor.Init(config, out var error), error);
        return processor;
    }

    [Fact]
    public void MasterDataAndATestRunLandInTheDatabase_AndAreReadBackAfterARestart()
    {
        // The using block disposes the first Processor before the restart, so the second one
        // cannot answer from memory.
        using (var processor = Start())
        {
            var data = processor.GetMasterData();
            data.Boards.Add(new Board("B-Sql") { Clips = { new Clip { Address = "11", X = "1", Y = "1" }, new Clip { Address = "12", X = "2", Y = "1" } } });
            Assert.Equal(ResultCode.Ok, processor.SetMasterData(data).Result);
        }

        using var restarted = Start();
        // Board B-Sql with its two clips, 11 and 12, must come back through the restarted
        // Processor.
        Assert.Contains(restarted.GetMasterData().Boards, b => b.Title == "B-Sql" && b.Clips.Count == 2);
        var backendStatus = restarted.GetServiceStatus().StatusMessages.Single(m => m?.Description == StatusMessageDescriptions.Backend);
        Assert.True(backendStatus.Status, string.Join("; ", backendStatus.StatusDetails.Select(d => $"{d.Key}={d.Value}")));
        // The backend's status details include master-data counts; "Clips:2" matches the two clips
        // saved above.
        Assert.Contains(backendStatus.StatusDetails, d => d.Key == StatusDetailKeys.BackendMasterdata && d.Value.Contains("Clips:2"));

        // A test run, its client joined the way Subscribe joins it after its licence check.
        var settings = ClientSettings.GetDefaults();
        settings.Processing.Workplace = "WP-Sql";
        // Results go to the backend and an XML export is made too; the export is what the session
        // below receives.
        settings.Processing.TestParameter.TestdataDestination = ExportDestinations.Backend;
        settings.Processing.TestParameter.EnableExportToXMLFile = true;
        // a test mode that records clip status: the station's settings switch the backend's status log on
        settings.Processing.TestParameter.TestMode = "Unpressed Clips";
        Assert.True(restarted.SetClientSettings("WP-Sql", ClientType.ViewClient, settings, out var error), error);
        // The client is built and registered by hand; the cast on the next line requires
        // GetClients to return a List<ClientProcessor>.
        var client = new ClientProcessor("WP-Sql", settings, restarted, ClientType.ViewClient);
        var session = new ServiceTests.Session();
        client.Add(session);
        ((List<ClientProcessor>)restarted.GetClients()).Add(client);
        var finished = new ManualResetEventSlim();
        // Completion is signalled from the test-changed event; only the Finished status sets the
        // event.
        restarted.SubscribeTestProcessorTestChanged((s, e) => { if (e.Test.Status == TestStatus.Finished) finished.Set(); });
        restarted.HandleActionTestStart(new ProductionInterfaceRequestEventArgs(new ProductionInterfaceRequest { ClientID = "WP-Sql", WorkPlace = "WP-Sql", Board = "B-Sql", ProcessStatus = TestType.ClipTest }));
        // Clip events are sent only once a test exists for the workplace, or they would have no
        // test to land in.
        SpinWait.SpinUntil(() => restarted.GetTest("WP-Sql") != null, 5000);
        // Clip 11 is pressed, released and pressed again, and clip 12 is pressed once, giving 2
        // presses for 11 and 1 for 12.
        foreach (var (address, state) in new[] { ("11", ClipState.Pressed), ("11", ClipState.NotPressed), ("11", ClipState.Pressed), ("12", ClipState.Pressed) })
        {
            // Spacing the events 50 ms apart gives the presses distinct times and the
            // press-then-release of clip 11 a measurable duration.
            Thread.Sleep(50);
            restarted.GetReceiverProcessor().Clip_received(this, new ClipReceivedEventArgs(new ClipStatus { Address = address, State = state }));
        }
        Assert.True(finished.Wait(5000));

        // The SQL query takes two parameters, @p0 for the board and @p1 for the workplace; the
        // first cell of the first row is the COUNT(*) value.
        int Count(string table) => (int)_server.Query("Cliptest", $"SELECT COUNT(*) FROM COM_OGC.{table} WHERE Board = @p0 AND Workplace = @p1", "B-Sql", "WP-Sql")[0][0];
        // The rows may be written after the test finishes, so the count is polled for up to 5
        // seconds until it reaches 2, one row per clip.
        Assert.True(SpinWait.SpinUntil(() => Count("ADAT_TestData") == 2, 5000));
        // each clip pressed in the test, with the time and duration of its longest press
        var rows = _server.Query("Cliptest", "SELECT ClipTest_Pressed, ClipTest_PressTime, ClipTest_Duration FROM COM_OGC.ADAT_TestData WHERE Board = @p0 ORDER BY SwitchKey_Number", "B-Sql");
        Assert.All(rows, r => Assert.True((bool)r[0] && r[1] is DateTime && (int)r[2] > 0));
        // the same export, as the station gets it, counts the presses
        var export = Helper.Deserialize<ExportTest>(XElement.Parse(Helper.Unzip(Helper.Deserialize<ServerMessage>(session.Received.Single(c => c.ProcessAction == ProcessActions.TestExport).Data).Message)));
        // Ordered by address ("11", "12"), the trigger counts are 2 and 1, matching the event
        // sequence above.
        Assert.Equal(new[] { 2, 1 }, export.ClipsToTest.Clips.OrderBy(c => c.Address).Select(c => c.CliptestTriggerCount));
        // The clip log is written only with the reporting licence, which this service does not have.
        Assert.Equal(0, Count("ClipLog"));
    }
}
