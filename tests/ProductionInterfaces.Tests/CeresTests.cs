/*
 * Exercises the Ceres interface end to end against a local HTTP server built by
 * CeresServer.Program, which is fed an orders CSV and writes completed tests as JSON lines into a
 * temp folder. Each test starts that server with StartCeres and initialises a CeresProcessor with
 * the server's port. It then registers client c1 at workplace WP1 with its required scanner
 * settings and drives the processor through HandleScanMessage and TestProcessor_TestChangedEvent.
 * Results are read back from TestStart events, GetClipsToTest, the results.jsonl file and the
 * machine's TCP connection table.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interface.Ceres;
using Newtonsoft.Json.Linq;

namespace Cliptest.Tests;

public class CeresTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance per test, so each test gets its own folder for orders and
    /// results, removed recursively in Dispose.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("ceres").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>The Ceres stand-in on a free port with the given orders; it writes its results to results.jsonl.</summary>
    private async Task<Microsoft.AspNetCore.Builder.WebApplication> StartCeres(string orders)
    {
        // Both files live in this test's folder, so the test can read results.jsonl directly after
        // the processor reports a finished test.
        var options = new CeresServer.CeresOptions { OrdersFile = Path.Combine(_dir, "orders.csv"), ResultsFile = Path.Combine(_dir, "results.jsonl") };
        // The orders are written before the server is built and started, so they are in place
        // before the first scan reaches it.
        File.WriteAllText(options.OrdersFile, orders);
        // The actual listening address is only known after StartAsync; callers read the port back
        // from server.Urls.
        var server = CeresServer.Program.Build(0, options);
        await server.StartAsync();
        return server;
    }

    [Fact]
    public async Task ScansStartTheTestCeresAnswersAndTheFinishedTestIsCompletedAtCeres()
    {
        // Order ORD1 on board B1 lists the entries 5, 7 and x; the clip assertion below expects
        // only 5 and 7 back, so x drops out.
        await using var server = await StartCeres("ORD1;B1;cliptest;5,7,x\n");
        int port = new Uri(server.Urls.First()).Port;

        using var processor = new CeresProcessor();
        var settings = new Settings { Host = "127.0.0.1", Port = port, CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() };
        // The backend proxy has no answers set and returns defaults, so the order, board and clips
        // checked below have to come from the server.
        processor.Init(settings, TestBackend.Create().Backend, out _);
        var order = new ScannerMessageSetting { MessageType = ScannerMessageType.Order };
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        // Both an order and a board scan are required; the single start asserted below is counted
        // after the second of them.
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { order, board };
        processor.RegisterClient("c1", client);
        var starts = new List<ProductionInterfaceRequestEventArgs>();
        processor.TestStart += (_, e) => starts.Add(e);

        processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Order, Data = "ORD1", MessageSettingId = order.Id }, "WP1", false);
        // The board scan is awaited, so any TestStart it raises is already in starts when the
        // assertions run.
        await Task.Run(() => processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Board, Data = "B1", MessageSettingId = board.Id }, "WP1", false));

        var request = Assert.Single(starts).Request;
        // The cliptest column of the order line comes back as TestType.ClipTest.
        Assert.Equal(("ORD1", "B1", TestType.ClipTest), (request.OrderNumber, request.Board, request.ProcessStatus));
        Assert.Equal(new[] { 5, 7 }, processor.GetClipsToTest("B1", "ORD1", "WP1", false));

        // A passed (IO) finished clip test at WP1 for board B1, with operator op1, is what the
        // processor reports back to the server.
        var test = new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, Operator = "op1", Board = new DORLELIO.Cliptest.Base.DataTypes.Board("B1") };
        await Task.Run(() => processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test)));

        // Exactly one JSON line must have been written; its item code carries the order number,
        // error code 0 goes with result IO, and the user name is the test's operator.
        var completed = JObject.Parse(Assert.Single(File.ReadAllLines(Path.Combine(_dir, "results.jsonl"))));
        Assert.Equal(("ORD1", 0, "op1"), ((string)completed.SelectToken("Item.ItemCode"), (int)completed.SelectToken("Process.ErrorCode"), (string)completed.SelectToken("User.UserName")));
        await server.StopAsync();
    }

    [Fact]
    public async Task TheOrderScannedForAPassedClipTestIsKeptForTheNextStart()
    {
        // Same order as the first test, without the non-numeric clip entry.
        await using var server = await StartCeres("ORD1;B1;cliptest;5,7\n");

        using var processor = new CeresProcessor();
        processor.Init(new Settings { Host = "127.0.0.1", Port = new Uri(server.Urls.First()).Port, CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() }, TestBackend.Create().Backend, out _);
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        // With this set, the finished clip test causes a second start, which the spin wait below
        // counts.
        client.Processing.TestSetting.StartEmptyTestAfterCliptest = true;
        // Only the board scan is required; the order scan below uses a random setting id matching
        // no required setting.
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { board };
        processor.RegisterClient("c1", client);
        var starts = new List<ProductionInterfaceRequestEventArgs>();
        // starts is locked because starts may be added from a pool thread while the test thread
        // polls the count.
        processor.TestStart += (_, e) => { lock (starts) starts.Add(e); };
        var scanBoard = () => Task.Run(() => processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Board, Data = "B1", MessageSettingId = board.Id }, "WP1", false));

        processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Order, Data = "ORD1", MessageSettingId = Guid.NewGuid() }, "WP1", false);
        await scanBoard();
        var test = new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, Board = new DORLELIO.Cliptest.Base.DataTypes.Board("B1") };
        await Task.Run(() => processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test)));
        // Waits up to 5 s for two starts, the clip test and the one following the finished test,
        // since the second one may arrive on another thread.
        Assert.True(SpinWait.SpinUntil(() => { lock (starts) return starts.Count == 2; }, 5000));
        // The board is scanned again without a new order scan.
        await scanBoard();

        // Only ClipTest starts are kept, the first and the one after the second board scan; both
        // carrying ORD1 shows the order was kept across the passed test.
        Assert.Equal(new[] { "ORD1", "ORD1" }, starts.Where(s => s.Request.ProcessStatus == TestType.ClipTest).Select(s => s.Request.OrderNumber));
        await server.StopAsync();
    }

    [Fact]
    public async Task AnUnregisteredClientsConnectionToCeresIsClosed()
    {
        await using var server = await StartCeres("ORD1;B1;cliptest;5,7\n");
        int port = new Uri(server.Urls.First()).Port;
        // Counts established TCP connections on the whole machine whose remote port is the
        // server's, i.e. connections opened towards Ceres.
        int connections() => System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
            .Count(c => c.RemoteEndPoint.Port == port && c.State == System.Net.NetworkInformation.TcpState.Established);

        using var processor = new CeresProcessor();
        processor.Init(new Settings { Host = "127.0.0.1", Port = port, CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() }, TestBackend.Create().Backend, out _);
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { board };
        // Baseline taken before the client exists, so later counts compare against connections
        // unrelated to this processor.
        int before = connections();
        processor.RegisterClient("c1", client);
        processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Order, Data = "ORD1", MessageSettingId = Guid.NewGuid() }, "WP1", false);
        await Task.Run(() => processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Board, Data = "B1", MessageSettingId = board.Id }, "WP1", false));
        // The scans must have opened at least one new connection to the server.
        Assert.True(connections() > before);

        processor.UnregisterClient("c1");

        // After unregistering, the count must fall back to the baseline within 5 s.
        Assert.True(SpinWait.SpinUntil(() => connections() == before, 5000));
        await server.StopAsync();
    }
}
