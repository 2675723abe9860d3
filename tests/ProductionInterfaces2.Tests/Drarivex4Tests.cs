/*
 * Tests the DRARIVEX4 OPC UA interface against a local facility server. FreeOpcUrl finds a
 * loopback port by briefly binding a listener to port 0. Facility answers Process_Start with
 * process P1 for order ORD1 on board B1 with clips 5 and 7, and records each request it answers.
 * The tests cover a scan round trip ending in Process_Complete, the order a
 * Drarivex4WorkplaceHandler keeps after a passed configuration test, ParseDrarivexResponse
 * rejecting a process without a board scan code, and a password containing a semicolon.
 */
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interface.DRARIVEX4;
using DORLELIO.UA.Facility.Client;

namespace Cliptest.Tests;

public class Drarivex4Tests
{
    /// <summary>
    /// Port 0 lets the OS assign a free port, which is read back and released so the facility
    /// server can bind it.
    /// </summary>
    public static string FreeOpcUrl()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return $"opc.tcp://127.0.0.1:{port}/DORLELIO/UA/Opc/Server";
    }

    // The facility answers Process_Start with a process for board B1 (clips 5 and 7) and records every request.
    public class Facility : FacilityServer.FacilityOpcServer
    {
        public readonly List<Request> Requests = new();

        protected override void Answer(Request request, Response response)
        {
            // Locked because requests are answered by the server while the test reads the list
            // afterwards.
            lock (Requests) Requests.Add(request);
            // Requests other than Process_Start get the response with nothing added.
            if (request.RequestName != "Process_Start") return;
            var process = response.AddElement("Process");
            response.SetAttribute(process, "ProcessId", "P1");
            response.SetAttribute(process, "ProcessType", "ClipTest");
            response.SetAttribute(response.AddElement("Order", process), "ScanCode", "ORD1");
            var board = response.AddElement("Board", process);
            response.SetAttribute(board, "ScanCode", "B1");
            var clips = response.AddElement("Clips", board);
            // Each clip is an element under Clips whose Led attribute holds the clip number.
            foreach (var led in new[] { "5", "7" }) response.SetAttribute(response.AddElement("Clip", clips), "Led", led);
        }
    }

    [Fact]
    public async Task ScansRequestATestFromTheFacilityAndTheFinishedTestIsCompletedThere()
    {
        var url = FreeOpcUrl();
        using var facility = new Facility();
        facility.Start(url);
        using var processor = new OpcuaProcessor();
        // The connection string is URL, user and password separated by semicolons, as
        // GetConnectionInfo splits it in the last test.
        processor.Init(new Settings { ConnectionString = $"{url};operator;secret", CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() }, TestBackend.Create().Backend, out _);
        var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { board };
        processor.RegisterClient("c1", client);
        var starts = new List<ProductionInterfaceRequestEventArgs>();
        processor.TestStart += (_, e) => starts.Add(e);

        // Only the board scan is required; order and clips come from the facility's answer.
        await Task.Run(() => processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Board, Data = "B1", MessageSettingId = board.Id }, "WP1", false));

        var request = Assert.Single(starts).Request;
        Assert.Equal(("ORD1", "B1"), (request.OrderNumber, request.Board));
        Assert.Equal(new[] { 5, 7 }, processor.GetClipsToTest("B1", "ORD1", "WP1", true));

        var test = new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, Board = new Board("B1") };
        await Task.Run(() => processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test)));

        // The last recorded request must be Process_Complete for facility WP1, reporting process
        // P1 with error code 0 for the passed test.
        var complete = facility.Requests.Last();
        Assert.Equal(("Process_Complete", "WP1"), (complete.RequestName, complete.FacilityName));
        var process = complete.GetElement("Process");
        Assert.Equal(("P1", "0"), (complete.GetAttribute(process, "ProcessId"), complete.GetAttribute(process, "ErrorCode")));
    }

    [Fact]
    public void APassedConfigurationTestKeepsTheScannedOrderForTheFollowUpFunctionTest()
    {
        var url = FreeOpcUrl();
        using var facility = new Facility();
        facility.Start(url);
        var order = new ScannerMessageSetting { MessageType = ScannerMessageType.Order };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        client.Processing.TestSetting.StartEmptyTestAfterCliptest = true;
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { order, new() { MessageType = ScannerMessageType.Board } };
        // Uses the workplace handler directly instead of a processor, so its ScanContainer can be
        // inspected.
        using var handler = new Drarivex4WorkplaceHandler("c1", client, new Settings { ConnectionString = $"{url};operator;secret", CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() });
        // Only the order is scanned; the required board scan never arrives.
        handler.ScanContainer.HandleScannerMessage(new ScannerMessage { MessageType = ScannerMessageType.Order, Data = "ORD1", RawData = "ORD1", MessageSettingId = order.Id });

        // Update accepts the finished passed configuration test.
        Assert.True(handler.Update(new ProductionServerUpdate(new Test { Workplace = "WP1", Type = TestType.Configuration, Status = TestStatus.Finished, Result = TestResult.IO, Board = new Board("B1") })));

        // The scanned order ORD1 is still held and the next test type is FunctionTest.
        Assert.Equal(("ORD1", TestType.FunctionTest), (handler.ScanContainer.OrderNumber?.Data, handler.ScanContainer.TestType));
    }

    [Fact]
    public void AProcessWithoutABoardCodeStartsNoTest()
    {
        // The response is built by hand under a Transaction root; its Board element has clips but
        // no ScanCode attribute.
        var response = new Response(new XDocument(new XElement(Transaction.Element_Transaction)));
        var process = response.AddElement("Process");
        response.SetAttribute(response.AddElement("Order", process), "ScanCode", "ORD1");
        response.SetAttribute(response.AddElement("Clip", response.AddElement("Clips", response.AddElement("Board", process))), "Led", "5");
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        using var handler = new Drarivex4WorkplaceHandler("c1", client, new Settings { ConnectionString = $"{FreeOpcUrl()};u;p", CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() });

        // Parsing fails with the error below instead of starting a test.
        Assert.False(OpcuaProcessor.ParseDrarivexResponse(response, handler, out _, out var error));
        Assert.Equal("Board data from DRARIVEX is missing", error);
    }

    [Fact]
    public void APasswordWithASemicolonSurvivesTheSettingsPageAndReachesTheClient()
    {
        // The password is se;cret, so the connection string holds three semicolons.
        var connection = "opc.tcp://127.0.0.1:4840/DORLELIO/UA/Opc/Server;operator;se;cret";
        var page = new DORLELIO.Cliptest.Interface.DRARIVEX4.SettingsControl.SettingsViewModel(new Settings { ConnectionString = connection, CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() });

        // Loading into the settings page and saving returns the connection string unchanged.
        Assert.Equal(connection, page.Save().ConnectionString);
        // Only the first two semicolons separate the parts; everything after the user name,
        // semicolon included, is the password.
        Assert.Equal(new[] { "opc.tcp://127.0.0.1:4840/DORLELIO/UA/Opc/Server", "operator", "se;cret" }, Drarivex4WorkplaceHandler.GetConnectionInfo(connection));
    }
}
