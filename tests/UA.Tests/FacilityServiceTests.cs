/*
 * Runs the service against a facility server started as its own dotnet process and checks one full
 * round trip for each of two production interfaces. A scanned board code makes the service ask the
 * facility for a process, the clips of that process are tested, and the completion is reported
 * back to the facility. The constructor picks a free port, writes the process table the facility
 * serves, starts the server and collects its standard output in a queue. StartService writes
 * backend and interface settings into the temp folder, initialises a Processor and loads master
 * data. Call reaches private Processor methods by reflection, and Session feeds client messages
 * in.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;
using DORLELIO.Licensing.Core;

namespace Cliptest.Tests
{
    /// <summary>
    /// The service with DRARIVEX4 (030) or NonJIT.OpcUA (034) selected and pointed at the facility stand-in running as
    /// its own program; a client joined behind the licence check the way Subscribe joins it after its check.
    /// </summary>
    public sealed class FacilityServiceTests : IDisposable
    {
        /// <summary>
        /// Holds the process table, the facility's results file and every settings file the service
        /// reads.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("cliptest-facility").FullName;
        /// <summary>
        /// A concurrent queue, because OutputDataReceived fires on another thread while the test
        /// reads the queue.
        /// </summary>
        private readonly ConcurrentQueue<string> _facilityOutput = new ConcurrentQueue<string>();
        private readonly Process _facility;
        private readonly int _port;

        public FacilityServiceTests()
        {
            // Binding to port 0 lets the OS choose a free port; the listener is stopped to release
            // it for the facility server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // One process row with semicolon-separated fields: board B-Fac, ORD-Fac (the variant
            // StartService creates), ClipTest, and clips 21 and 22, which the test later expects.
            File.WriteAllText(Path.Combine(_folder, "processes.csv"), "B-Fac;ORD-Fac;ClipTest;21,22\n");
            // Standard output is redirected so the test can see the server's start line and its
            // logged requests.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            // Arguments: the server assembly next to the test binaries, the port, the process
            // table, and the path where results are to be written.
            foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "FacilityServer.dll"), $"{_port}", Path.Combine(_folder, "processes.csv"), Path.Combine(_folder, "results.xml") })
                start.ArgumentList.Add(arg);
            _facility = Process.Start(start);
            // The handler is attached before BeginOutputReadLine starts the asynchronous reads; a
            // null line marks end of stream and is skipped.
            _facility.OutputDataReceived += (_, e) => { if (e.Data != null) _facilityOutput.Enqueue(e.Data); };
            _facility.BeginOutputReadLine();
            Assert.True(SpinWait.SpinUntil(() => _facilityOutput.Any(l => l.StartsWith("Facility server at")), 30000), "the facility server did not start");
        }

        [Theory]
        [InlineData("DRARIVEX4", "DORLELIO.Cliptest.Interface.DRARIVEX4.settings")]
        [InlineData("DRARIVEX NonJIT OpcUA", "DORLELIO.Cliptest.Interface.NonJIT.OpcUA.settings")]
        public async Task BoardScan_GetsTheFacilitysProcess_TheBoardIsTested_AndTheResultGoesBackToTheFacility(string productionInterface, string settingsFile)
        {
            // The OPC URL, then user and password, separated by semicolons.
            var connection = $"opc.tcp://127.0.0.1:{_port};operator;secret";
            // Each interface has its own settings type; only the first also gets
            // UnconfiguredClipsSettings.
            SettingsBase settings = productionInterface == "DRARIVEX4"
                ? new DORLELIO.Cliptest.Interface.DRARIVEX4.Settings { ConnectionString = connection, CriticalEventsFileSettings = new(), UnconfiguredClipsSettings = new() }
                : new DORLELIO.Cliptest.Interface.NonJIT.OpcUA.Settings { ConnectionString = connection, CriticalEventsFileSettings = new() };
            using var processor = StartService(productionInterface, settingsFile, settings);
            var session = new Session();
            var board = new ScannerMessageSetting { MessageType = ScannerMessageType.Board };
            // The client is created with this session, so the session can later push messages into
            // the service.
            var client = (ClientProcessor)Call(processor, "GetOrCreateClient", "WP-Fac", ClientType.ViewClient, session);
            // Only a board message is required, and the scan below carries this setting's Id as
            // its MessageSettingId.
            client.ClientSettings.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { board };
            // Setup's fourth parameter is an out string; reflection writes its value back into
            // slot 3 of this array, which feeds the assert message.
            var setup = new object[] { client.ClientId, client.ClientType, client.ClientSettings, null };
            Assert.True((bool)Call(processor, "Setup", setup), (string)setup[3]);

            // Send raises ClientMessageReceived synchronously; Task.Run moves that handling off
            // the test thread.
            await Task.Run(() => session.Send(new DataContainer(ProcessActions.ScannerMessage,
                Helper.Serialize(new ScannerMessage { MessageType = ScannerMessageType.Board, Data = "B-Fac", RawData = "B-Fac", Workplace = "WP-Fac", MessageSettingId = board.Id }, false))));

            // The test starts only after the facility has answered the board scan, so this waits
            // up to 10 seconds.
            Assert.True(SpinWait.SpinUntil(() => processor.GetTest("WP-Fac")?.Status == TestStatus.Running, 10000), "no test started");
            var running = processor.GetTest("WP-Fac");
            // Only the facility's clips 21 and 22 are tested, not clip 23 from master data.
            Assert.Equal(new[] { "21", "22" }, running.Clips.Select(c => c.Address));
            foreach (var clip in running.Clips.ToList())
                processor.GetReceiverProcessor().Clip_received(this, new ClipReceivedEventArgs(new ClipStatus { Address = clip.Address, State = ClipState.Pressed }));

            var results = Path.Combine(_folder, "results.xml");
            // The facility writes results.xml when it receives the completion, so its appearance
            // marks the round trip.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(results), 10000), "no result at the facility");
            // The results file holds one line, which is parsed as the completion request.
            var complete = new DORLELIO.UA.Facility.Client.Request(XDocument.Parse(File.ReadLines(results).Single()));
            Assert.Equal(("Process_Complete", "WP-Fac"), (complete.RequestName, complete.FacilityName));
            Assert.Equal("0", complete.GetAttribute(complete.GetElement("Process"), "ErrorCode"));
            string start = null;
            // The facility logs each request as a line starting with its name and workplace; the
            // one needed is the start request carrying the scanned code B-Fac.
            Assert.True(SpinWait.SpinUntil(() => (start = _facilityOutput.FirstOrDefault(line => line.StartsWith("Process_Start WP-Fac") && line.Contains("<ScanData>B-Fac</ScanData>"))) != null, 5000),
                "the facility did not see the scanned board code");
            // The response XML follows " -> " on that line; adding 4 skips the arrow and its
            // spaces.
            var started = new DORLELIO.UA.Facility.Client.Response(XDocument.Parse(start[(start.IndexOf(" -> ") + 4)..]));
            // The completion reports the same ProcessId the facility handed out at start, which
            // ties the two requests together.
            Assert.Equal(started.GetAttribute(started.GetElement("Process"), "ProcessId"), complete.GetAttribute(complete.GetElement("Process"), "ProcessId"));
        }

        private Processor StartService(string productionInterface, string settingsFile, SettingsBase interfaceSettings)
        {
            // Set again here because these settings are static and the folder was created in the
            // constructor.
            SettingsBase.DefaultFolder = _folder;
            BELTEZALicenseProvider.LicenseDirectory = Path.Combine(_folder, "Licenses");
            // The demo backend keeps its data under the test folder, so nothing outside it is
            // touched.
            SettingsBase.Write(new DORLELIO.Cliptest.Service.Backend.Demo.Settings { Path = Path.Combine(_folder, "DemoBackend") },
                Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Service.Backend.Demo.settings"));
            SettingsBase.Write(interfaceSettings, Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", settingsFile));
            var processor = new Processor();
            Assert.True(Processor.LoadSettings(out var config, out _));
            // The production interface is saved into the config before Init, so Init selects it.
            config.ProductionServerInterface = productionInterface;
            config.Save();
            Assert.True(processor.Init(config, out var error), error);

            // board B-Fac with clips 21, 22, 23 (LED = address); order ORD-Fac tests 21 and 22
            var clips = new[] { 21, 22, 23 }.Select(n => new Clip { Address = $"{n}", LED = n }).ToList();
            var data = processor.GetMasterData();
            data.Boards.Add(new Board("B-Fac") { Clips = clips });
            var variant = new Variant { Name = "ORD-Fac", KSKType = new OrderType { Name = "T-Fac" } };
            data.KSKTypes.Add(variant.KSKType);
            data.Variants.Add(variant);
            // Only the first two clips, 21 and 22, become clips to test for variant ORD-Fac.
            data.ClipsToTest.AddRange(clips.Take(2).Select(c => new ClipToTest(c, variant, string.Empty, new string[0]) { ClipId = c.Id, VariantId = variant.Id }));
            Assert.Equal(ResultCode.Ok, processor.SetMasterData(data).Result);
            return processor;
        }

        /// <summary>
        /// Invokes a non-public instance method of Processor by name; exceptions arrive wrapped in
        /// TargetInvocationException, and out parameters are written back into args.
        /// </summary>
        private static object Call(Processor processor, string method, params object[] args)
            => typeof(Processor).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(processor, args);

        public void Dispose()
        {
            // Killing and waiting for exit ensures the server has stopped before its folder is
            // deleted.
            _facility.Kill();
            _facility.WaitForExit();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A session with no transport: every member does nothing except Send, which raises
        /// ClientMessageReceived as if a client had sent the container.
        /// </summary>
        private sealed class Session : ISessionProcessor
        {
            public string SessionId { get; } = Guid.NewGuid().ToString();
            public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
            public XElement SendDataToServer(XElement data) => null;
            public void SendDataToClient(object sender, DataExchangeEventArgs e) { }
            public XElement Subscribe(XElement data) => null;
            public void Unsubscribe() { }
            public void WriteXml(System.Xml.XmlWriter writer) { }
            public void Dispose() { }
            public void Send(DataContainer container) => ClientMessageReceived?.Invoke(this, new ClientMessageEventArgs(container));
        }
    }
}
