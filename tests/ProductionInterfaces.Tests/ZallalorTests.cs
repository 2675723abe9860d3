/*
 * Runs the Zallalor processor against a local socket server that answers worklist requests from a
 * CSV file and writes the results it receives to an XML file. Start writes the processor's
 * settings into a per-test settings folder and wires a TestBackend proxy with the given calls. It
 * then registers client c1 at WP1 and sends an order scan, so every test begins with a worklist
 * request already under way. Start events and errors are collected in lists, and WaitFor polls
 * them because they arrive after the scan call returns.
 */
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interface.Zallalor;
using DORLELIO.Library.Settings;

namespace Cliptest.Tests;

/// <summary>
/// SettingsBase.DefaultFolder is static, so classes that set it share one xUnit collection and do
/// not run in parallel.
/// </summary>
[Collection("Settings folder")]
public class ZallalorTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("krosy").FullName;
    /// <summary>
    /// Its Id links the scan sent in Start to the required setting registered for the client.
    /// </summary>
    private readonly ScannerMessageSetting _order = new() { MessageType = ScannerMessageType.Order };
    private readonly List<ProductionInterfaceRequestEventArgs> _starts = new();
    private readonly List<ProductionInterfaceErrorEventArgs> _errors = new();

    public void Dispose() => Directory.Delete(_dir, true);

    private ZallalorProcessor Start(int port, IDictionary<string, Func<object[], object>> calls = null)
    {
        // The folder must be set before Write, which places the file relative to it.
        SettingsBase.DefaultFolder = _dir;
        // KrosyAnswerEndIdentifier gives the text that ends an answer; the 5-second timeouts bound
        // each socket send and receive.
        SettingsBase.Write(new Settings { Host = "127.0.0.1", Port = port, ReceiveTimeoutMs = 5000, SendTimeoutMs = 5000, KrosyAnswerEndIdentifier = "</krosy>" },
            Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.Zallalor.settings"));
        var (backend, proxy) = TestBackend.Create();
        // The calls are copied into the proxy before Init, so backend calls made from Init on are
        // already answered.
        foreach (var call in calls ?? new Dictionary<string, Func<object[], object>>()) proxy.Calls[call.Key] = call.Value;
        var processor = new ZallalorProcessor();
        processor.Init(backend, out _);
        var client = new ClientSettings();
        client.Processing.Workplace = "WP1";
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { _order };
        processor.RegisterClient("c1", client);
        processor.TestStart += (_, e) => _starts.Add(e);
        processor.ErrorOccured += (_, e) => _errors.Add(e);
        // The order number "KSK1" is scanned at once, which starts the worklist request against
        // the configured host and port.
        processor.HandleScanMessage("c1", new ScannerMessage { MessageType = ScannerMessageType.Order, Data = "KSK1", MessageSettingId = _order.Id }, "WP1", false);
        return processor;
    }

    private static void WaitFor(Func<bool> condition)
    {
        // Waits at most 100 × 50 ms = 5 s and returns quietly on timeout, leaving the asserts
        // after it to report the failure.
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
    }

    [Fact]
    public void OrderScanGetsTheWorklistFromKrosyAndTheFinishedTestIsSentBack()
    {
        // One worklist line: order KSK1, board KFB7, and clips X2 then X1.
        File.WriteAllText(Path.Combine(_dir, "data.csv"), "KSK1;KFB7;X2,X1\n");
        // Port 0 lets the server pick a free port, which server.Port reports.
        using var server = new KrosyServer.Server(0, Path.Combine(_dir, "data.csv"), Path.Combine(_dir, "results.xml"));
        var boardClips = new List<Clip> { new() { LED = 11, Description = "X1" }, new() { LED = 12, Description = "X2" } };
        // The backend knows clips only for board KFB7 and returns null for any other board.
        using var processor = Start(server.Port, new Dictionary<string, Func<object[], object>> { ["GetClipsOnBoard"] = a => (string)a[0] == "KFB7" ? boardClips : null });

        WaitFor(() => _starts.Count > 0);
        Assert.Equal(("KSK1", "KFB7"), (_starts.Single().Request.OrderNumber, _starts.Single().Request.Board));
        // The worklist order X2, X1 is mapped through the clips' descriptions, so X2 gives LED 12
        // and X1 gives LED 11.
        Assert.Equal(new[] { 12, 11 }, processor.GetClipsToTest("KFB7", "KSK1", "WP1", false));

        var test = new Test { Workplace = "WP1", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, KSK = new KSK { Name = "KSK1" }, Board = new Board("KFB7") { Clips = boardClips } };
        // The finished test is passed straight to the processor's change handler.
        processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test));

        string results = Path.Combine(_dir, "results.xml");
        WaitFor(() => File.Exists(results));
        var result = XElement.Parse(File.ReadAllText(results));
        // Result IO is sent as result="true", with the workplace as device and the order as
        // intksk; each of the two clips gives one clipResult.
        Assert.Equal(("WP1", "KSK1", "true"), ((string)result.Attribute("device"), (string)result.Attribute("intksk"), (string)result.Attribute("result")));
        Assert.Equal(2, result.Descendants().Count(e => e.Name.LocalName == "clipResult"));
    }

    [Fact]
    public void RefusedConnectionReportsABadResponseAndStartsNoTest()
    {
        // The listener is stopped right away, so connections to this port are refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        using var processor = Start(port);

        WaitFor(() => _errors.Count > 0);
        // The refused connection is reported once as a bad response that names the host and port.
        Assert.StartsWith($"Bad response from 127.0.0.1:{port}", Assert.Single(_errors).Message);
        Assert.Empty(_starts);
    }
}
