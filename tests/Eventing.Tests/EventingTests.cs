using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events;
using DORLELIO.Cliptest.Eventing.TimingFeatureProvider;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;
using MQTTnet;
using CliptestConfig = DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration.ProviderConfiguration;
using TimingConfig = DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration.ProviderConfiguration;
using MqttConfig = DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration.ProviderConfiguration;
using PrivaViaConfig = DORLELIO.Cliptest.Eventing.PrivaVia.Configuration.ProviderConfiguration;
using SerialConfig = DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration.ProviderConfiguration;
using DevantechConfig = DORLELIO.Cliptest.Eventing.DevantechSerialFeatureProvider.Configuration.ProviderConfiguration;
using OpcServerConfig = DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration.ProviderConfiguration;
using ZallaVoConfig = DORLELIO.Cliptest.Eventing.ZallaVo.ProviderConfiguration;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests;

public class EventingTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("cliptest-eventing").FullName;
    /// <summary>
    /// Log messages can arrive on any thread; the blocking collection lets Logged wait for them
    /// with a timeout.
    /// </summary>
    private readonly BlockingCollection<string> _log = new();
    private readonly List<IDisposable> _cleanup = new();
    /// <summary>
    /// The Cliptest provider's instance id for this test; its settings file is named after it.
    /// </summary>
    private readonly Guid _cliptest = Guid.NewGuid();

    public EventingTests()
    {
        // Set before any Save or Start, because Save builds every settings path from
        // DefaultFolder.
        SettingsBase.DefaultFolder = _dir;
        Logger.SetLogPath(_dir);
        Logger.LogMessageAdded += OnLog;
    }

    private void OnLog(object sender, LogMessageEventArgs e) => _log.Add(e.LogMessage.Message ?? string.Empty);

    public void Dispose()
    {
        Logger.LogMessageAdded -= OnLog;
        // List.Reverse works in place, so the managers are disposed in the opposite order of their
        // creation.
        _cleanup.Reverse();
        _cleanup.ForEach(d => d.Dispose());
        Directory.Delete(_dir, true);
    }

    /// <summary>
    /// Writes to DefaultFolder/company/product/eventing folder/&lt;instance id&gt;.settings; every
    /// test saves its settings before calling Start so the providers find them.
    /// </summary>
    private static void Save(Guid instanceId, SettingsBase settings) =>
        SettingsBase.Write(settings, Path.Combine(SettingsBase.DefaultFolder, Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder, Constants.AppConfigEventingFolder, instanceId + ".settings"));

    private static EventActionLinkConfiguration Link(Guid eventProvider, Guid eventId, Guid actionProvider, Guid actionId) =>
        new() { EventProviderId = eventProvider, EventId = eventId, ActionProviderId = actionProvider, ActionId = actionId };

    /// <summary>The event manager with the given provider instances (factory id, instance id) and links.</summary>
    private EventManager Start(IEnumerable<(Guid Factory, Guid Instance)> providers, params EventActionLinkConfiguration[] links)
    {
        var manager = new EventManager();
        _cleanup.Add(manager);
        // Each provider instance is named after its own id; the links are passed in the order
        // given.
        manager.UpdateSettings(providers.Select(p => new FeatureProviderConfiguration { FeatureProviderId = p.Factory, InstanceId = p.Instance, InstanceName = p.Instance.ToString() }).ToList(), links.ToList());
        return manager;
    }

    /// <summary>
    /// Throws unless exactly one provider of type T is running.
    /// </summary>
    private static T Provider<T>(EventManager manager) where T : FeatureProviderBase => manager.GetFeatureProviders().OfType<T>().Single();

    /// <summary>
    /// Every line that Logged takes out of _log is kept here, so later assertions and failure
    /// messages can still inspect lines consumed while waiting.
    /// </summary>
    private readonly List<string> _seen = new();

    /// <summary>
    /// Polls in 100 ms slices until a line contains the text or the timeout passes, returning false
    /// on timeout; with the default 5000 ms that is about 50 attempts. Lines are consumed, so a
    /// later call only sees lines that arrived after the match.
    /// </summary>
    private bool Logged(string text, int timeout = 5000)
    {
        for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < timeout;)
        {
            if (!_log.TryTake(out var line, 100))
                continue;
            _seen.Add(line);
            if (line.Contains(text))
                return true;
        }
        return false;
    }

    /// <summary>A Cliptest provider configuration with a log-event-data action (id logId).</summary>
    private CliptestConfig CliptestWithLog(Guid logId)
    {
        var config = SettingsBase.GetDefaults<CliptestConfig>(out _);
        // Adds a log-event-data action under logId so that links can target it as an action.
        config.DefaultConfigurations.Add(new DefaultConfiguration(logId, "log", nameof(ActionLogEventData)));
        return config;
    }

    private static int FreePort()
    {
        // Port 0 makes the OS pick a free port; the listener is stopped straight away, so the port
        // was free a moment ago but is not reserved.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void TimerElapsedRunsLogEventData()
    {
        Guid timing = Guid.NewGuid(), elapsed = Guid.NewGuid(), start = Guid.NewGuid(), log = Guid.NewGuid();
        var timingConfig = new TimingConfig();
        // The timer's elapsed event gets the id that the link below connects to the log action.
        timingConfig.TimerElapsedConfigurations.Add(new() { Id = elapsed, Interval = 100 });
        timingConfig.StartTimerConfigurations.Add(new() { Id = start });
        Save(timing, timingConfig);
        Save(_cliptest, CliptestWithLog(log));
        var manager = Start([(FeatureProviderIdentifiers.Timing, timing), (FeatureProviderIdentifiers.Cliptest, _cliptest)], Link(timing, elapsed, _cliptest, log));

        // The start action's event data, <Started>by-test</Started>, is expected to travel through
        // the elapsed event into the logged text.
        Provider<TimingFeatureProvider>(manager).Capabilities.OfType<ActionStartTimer>().Single().Execute(new FeatureProviderEventArgs(new XElement("Started", "by-test")));

        Assert.True(Logged("<Started>by-test</Started>"));
    }

    [Fact]
    public void TimerIntervalIsSavedUnchanged()
    {
        var config = new DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration.TimerElapsedConfiguration { Interval = 90000 };
        // The interval is passed through the view model's Save and must come back as exactly
        // 90000, with no conversion.
        var saved = new DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration.TimerElapsedConfigurationViewModel(config).Save();
        Assert.Equal(90000d, ((DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration.TimerElapsedConfiguration)saved).Interval);
    }

    [Fact]
    public void TestStartedFinishedAndClipReceivedRunTheirActions()
    {
        Guid started = Guid.NewGuid(), finished = Guid.NewGuid(), clip = Guid.NewGuid(), log = Guid.NewGuid();
        var config = CliptestWithLog(log);
        config.DefaultConfigurations.Add(new DefaultConfiguration(started, "started", nameof(EventCliptestStarted)));
        config.DefaultConfigurations.Add(new DefaultConfiguration(finished, "finished", nameof(EventCliptestFinished)));
        // The address and the Pressed state match the clip status sent at the end of this test.
        config.ClipReceivedConfigurations.Add(new() { Id = clip, ClipAddress = "0A1B2C3D", ClipState = ClipState.Pressed });
        Save(_cliptest, config);
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)], Link(_cliptest, started, _cliptest, log), Link(_cliptest, finished, _cliptest, log), Link(_cliptest, clip, _cliptest, log));
        var provider = manager.GetFeatureProviders().Single();

        // the handlers Processor.SubscribeForEvents attaches to the test and receiver processors
        provider.HandleTestChanged(this, new TestChangedEventArgs(new Test { Type = TestType.ClipTest, Status = TestStatus.Created, Workplace = "WP-started" }));
        // A Created clip test is expected to raise the started event, and a Finished one the
        // finished event; each logs its workplace.
        Assert.True(Logged("WP-started"));
        provider.HandleTestChanged(this, new TestChangedEventArgs(new Test { Type = TestType.ClipTest, Status = TestStatus.Finished, Workplace = "WP-finished" }));
        Assert.True(Logged("WP-finished"));
        provider.HandleFilteredClipReceived(this, new ClipReceivedEventArgs(new ClipStatus("0A1B2C3D", ClipState.Pressed)));
        Assert.True(Logged("0A1B2C3D"));
    }

    [Fact]
    public void EmptyTestStartedKeepsItsLinkAfterTheSettingsAreSaved()
    {
        Guid started = Guid.NewGuid(), log = Guid.NewGuid();
        var config = CliptestWithLog(log);
        config.DefaultConfigurations.Add(new DefaultConfiguration(started, "empty started", nameof(EventEmptytestStarted)));
        Save(_cliptest, config);
        // The first manager lets the empty-test-started capability write itself into the provider
        // configuration; that configuration is saved, and a second manager then loads the resaved
        // file and must still resolve the link by the same id.
        var provider = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)]).GetFeatureProviders().Single();
        provider.Capabilities.OfType<EventEmptytestStarted>().Single().SaveSettings(provider.Configuration);
        Save(_cliptest, provider.Configuration);
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)], Link(_cliptest, started, _cliptest, log));

        manager.GetFeatureProviders().Single().HandleTestChanged(this, new TestChangedEventArgs(new Test { Type = TestType.EmptyTest, Status = TestStatus.Created, Workplace = "WP-empty" }));

        Assert.True(Logged("WP-empty"));
    }

    [Fact]
    public void CliptestCapabilitiesKeepTheirIdsAfterTheProviderSavesItsSettings()
    {
        // Compares a fixed set of capability types as an ordered sequence, so both the ids and
        // their order in Capabilities must survive the save.
        static IEnumerable<Guid> Ids(FeatureProviderBase provider) => provider.Capabilities.Where(c => c is EventCliptestStarted or ActionRequestServiceStatus or EventServiceStatusUpdated or ActionLogEventData or EventHttpMessageReceived or ActionStartEmptytest or ActionStartCliptest).Select(c => c.Id).ToList();
        var provider = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)]).GetFeatureProviders().Single();
        var ids = Ids(provider);

        // Writes the provider's own settings file; the second Start below reads it back with a
        // fresh manager.
        provider.SaveSettings();

        Assert.Equal(ids, Ids(Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)]).GetFeatureProviders().Single()));
    }

    /// <summary>
    /// Captures every container sent to the client so the test can wait for it; the other members
    /// do nothing, and the request members return null.
    /// </summary>
    private sealed class RecordingSession : ISessionProcessor
    {
        public BlockingCollection<DataContainer> Sent { get; } = new();
        public string SessionId => "test";
        public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
        public XElement SendDataToServer(XElement data) => null;
        public void SendDataToClient(object sender, DataExchangeEventArgs e) => Sent.Add(e.Data);
        public XElement Subscribe(XElement data) => null;
        public void Unsubscribe() { }
        public void WriteXml(System.Xml.XmlWriter writer) { }
        public void Dispose() { }
    }

    [Fact]
    public void HttpMessageReceivedShowsMessageAtTheWorkplace()
    {
        Guid received = Guid.NewGuid(), show = Guid.NewGuid();
        var config = SettingsBase.GetDefaults<CliptestConfig>(out _);
        config.HttpMessageConfigurations.Add(new() { Id = received });
        // The message text is left empty; the assertion below expects the received request text to
        // appear in the shown message instead.
        config.ShowMessageConfigurations.Add(new() { Id = show, Workplace = "WP1", Message = "" });
        Save(_cliptest, config);
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)], Link(_cliptest, received, _cliptest, show));
        var session = new RecordingSession();
        // The client's workplace WP1 matches the show-message configuration, so the message is
        // routed to this client's session.
        var client = new ClientProcessor("client1", new ClientSettings { Processing = new ProcessingSettings { Workplace = "WP1" } }, StaticProcessor.GetInstance(), ClientType.Client);
        client.Add(session);
        // The cast requires GetClients to return the live list; the client is removed in finally
        // because the static processor is shared by all tests.
        var clients = (List<ClientProcessor>)StaticProcessor.GetInstance().GetClients();
        clients.Add(client);
        try
        {
            manager.GetFeatureProviders().Single().HandleRestMessageReceived(this, new DataExchangeEventArgs(new DataContainer(ProcessActions.HttpMessage, new XElement("Request", "open door 3"))));

            // Waits up to 5 s; TryTake returns false if nothing was sent.
            Assert.True(session.Sent.TryTake(out var sent, 5000));
            Assert.Equal(ProcessActions.ACTION_SHOW_MESSAGE, sent.ProcessAction);
            Assert.Contains("open door 3", Helper.Deserialize<ServerMessage>(sent.Data).Message);
        }
        finally
        {
            clients.Remove(client);
        }
    }

    [Fact]
    public async Task SendHttpMessageReachesTheListener()
    {
        Guid received = Guid.NewGuid(), send = Guid.NewGuid();
        int port = FreePort();
        var config = SettingsBase.GetDefaults<CliptestConfig>(out _);
        config.HttpMessageConfigurations.Add(new() { Id = received });
        // The message holds host, port, path and query without a scheme; a delay of 0 seconds
        // sends the request at once.
        config.SendHttpMessageConfigurations.Add(new() { Id = send, Message = $"127.0.0.1:{port}/io.cgi?DOA2=10", User = "admin", Passwd = "secret", SecondsExecutionDelay = 0 });
        Save(_cliptest, config);
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)], Link(_cliptest, received, _cliptest, send));

        manager.GetFeatureProviders().Single().HandleRestMessageReceived(this, new DataExchangeEventArgs(new DataContainer(ProcessActions.HttpMessage, new XElement("Request"))));

        // WaitAsync throws a TimeoutException if no request arrives within 5 s.
        var context = await listener.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal("/io.cgi?DOA2=10", context.Request.RawUrl);
        // The expected header is Basic followed by base64 of the UTF-8 bytes of "admin:secret".
        Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:secret")), context.Request.Headers["Authorization"]);
        // Closing the response completes the request on the provider's side.
        context.Response.Close();
    }

    /// <summary>Connects the client to the provider's broker on port, retrying while the broker starts.</summary>
    private static async Task Connect(IMqttClient client, int port)
    {
        var options = new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).Build();
        for (var sw = Stopwatch.StartNew(); !client.IsConnected; await Task.Delay(100))
        {
            // Connection errors are swallowed only while less than 5000 ms have passed; after that
            // the filter is false and the exception fails the test. The loop ends as soon as the
            // client is connected.
            try { await client.ConnectAsync(options); } catch (Exception) when (sw.ElapsedMilliseconds < 5000) { }
        }
    }

    [Theory]
    [InlineData(false, "ping")]
    [InlineData(true, "ping")] // the provider stopped and started again
    [InlineData(false, "Tür öffnen")] // text is UTF-8
    public async Task MqttPublishIsAnsweredBySendMessage(bool restarted, string message)
    {
        Guid mqtt = Guid.NewGuid(), received = Guid.NewGuid(), send = Guid.NewGuid();
        int port = FreePort();
        var config = new MqttConfig { Port = port };
        // The received configuration's Data is set to the text that is published, so every case
        // publishes exactly the configured data, including the non-ASCII case.
        config.MessageReceivedConfigurations.Add(new() { Id = received, Topic = "cliptest/in", Data = message });
        config.SendMessageConfigurations.Add(new() { Id = send, Topic = "cliptest/out", Data = "pong" });
        Save(mqtt, config);
        var manager = Start([(FeatureProviderIdentifiers.MqttServer, mqtt)], Link(mqtt, received, mqtt, send));

        using var client = new MqttClientFactory().CreateMqttClient();
        // TrySetResult ignores later answers instead of throwing if several messages arrive.
        var answer = new TaskCompletionSource<string>();
        client.ApplicationMessageReceivedAsync += e => { answer.TrySetResult(e.ApplicationMessage.ConvertPayloadToString()); return Task.CompletedTask; };
        await Connect(client, port);
        // Disconnects first so the stopped broker does not see a live client, then reconnects with
        // the same retry loop, because the restarted broker may take time to accept connections.
        if (restarted)
        {
            await client.DisconnectAsync();
            var provider = Provider<DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.MqttServerFeatureProvider>(manager);
            provider.Stop();
            provider.Start();
            await Connect(client, port);
        }
        // Subscribing before publishing ensures the answer cannot arrive before the client listens
        // for it.
        await client.SubscribeAsync("cliptest/out");
        await client.PublishStringAsync("cliptest/in", message);

        Assert.Equal("pong", await answer.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public async Task MqttPublishesOfSeveralClientsAtOnceAreAllKept()
    {
        Guid mqtt = Guid.NewGuid();
        int port = FreePort();
        Save(mqtt, new MqttConfig { Port = port });
        var provider = Provider<DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.MqttServerFeatureProvider>(Start([(FeatureProviderIdentifiers.MqttServer, mqtt)]));
        // Each call uses its own client; AtLeastOnce makes every publish wait for the broker's
        // acknowledgement before the next one.
        async Task Publish(int c, int count)
        {
            using var client = new MqttClientFactory().CreateMqttClient();
            await Connect(client, port);
            for (var i = 0; i < count; i++)
                await client.PublishStringAsync("cliptest/in", $"{c}-{i}", MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce);
        }

        await Publish(0, 1000); // the list is full: each further message drops the oldest
        // Eight clients then publish 100 messages each at the same time, 800 in all; every one of
        // them must be among the kept messages, while older entries from client 0 may be dropped.
        await Task.WhenAll(Enumerable.Range(1, 8).Select(c => Publish(c, 100)));

        // The null check allows for empty slots in the list.
        var kept = provider.LatestReceivedMessages.Select(m => m?.Payload).ToHashSet();
        Assert.Empty(Enumerable.Range(1, 8).SelectMany(c => Enumerable.Range(0, 100).Select(i => $"{c}-{i}")).Where(p => !kept.Contains(p)));
    }

    [Fact]
    public async Task MqttAnswersToSeveralClientsAtOnceAreAllSent()
    {
        Guid mqtt = Guid.NewGuid(), received = Guid.NewGuid(), send = Guid.NewGuid();
        int port = FreePort();
        var config = new MqttConfig { Port = port };
        config.MessageReceivedConfigurations.Add(new() { Id = received, Topic = "cliptest/in" });
        config.SendMessageConfigurations.Add(new() { Id = send, Topic = "cliptest/out", Data = "pong" });
        Save(mqtt, config);
        var provider = Provider<DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.MqttServerFeatureProvider>(Start([(FeatureProviderIdentifiers.MqttServer, mqtt)], Link(mqtt, received, mqtt, send)));
        async Task Publish(int count)
        {
            using var client = new MqttClientFactory().CreateMqttClient();
            await Connect(client, port);
            for (var i = 0; i < count; i++)
                await client.PublishStringAsync("cliptest/in", "ping", MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce);
        }

        await Publish(1000); // the sent list is full: each further answer drops the oldest
        // With 1000 answers before and 800 here, 1800 answers are sent; exactly 1001 non-null sent
        // entries must remain, and no send failure may be logged within 1 s.
        await Task.WhenAll(Enumerable.Range(1, 8).Select(c => Publish(100)));

        Assert.False(Logged("Failed to send message", 1000));
        Assert.Equal(1001, provider.GetLatestSentMessages().Count(m => m != null));
    }

    /// <summary>A socat pseudo-terminal pair: the provider opens Device, the test plays the device on Tool.</summary>
    private sealed class PtyPair : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("cliptest-pty").FullName;
        private readonly Process _socat;

        public PtyPair()
        {
            // Two raw pseudo-terminals without echo are joined and reached through the Device and
            // Tool links inside the temporary directory; socat's error output is redirected.
            _socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={Device} pty,raw,echo=0,link={Tool}") { RedirectStandardError = true })!;
            // Waits up to 5 s for both links to appear, but does not fail if they never do.
            for (var sw = Stopwatch.StartNew(); !(File.Exists(Device) && File.Exists(Tool)) && sw.ElapsedMilliseconds < 5000;)
                Thread.Sleep(20);
        }

        public string Device => Path.Combine(_dir, "device");
        public string Tool => Path.Combine(_dir, "tool");

        /// <summary>Writes to the device's side and reads what the provider writes back until it holds the expected text.</summary>
        public string Exchange(string write, string expected)
        {
            using var tool = new FileStream(Tool, FileMode.Open, FileAccess.ReadWrite);
            tool.Write(Encoding.ASCII.GetBytes(write));
            tool.Flush();
            var read = new StringBuilder();
            var buffer = new byte[256];
            // Reads on a task so the wait below can be bounded; whatever has been read after 5 s
            // is returned and left to the caller's assertion.
            var reading = Task.Run(() => { while (!read.ToString().Contains(expected)) read.Append(Encoding.ASCII.GetString(buffer, 0, tool.Read(buffer))); });
            reading.Wait(5000);
            return read.ToString();
        }

        public void Dispose()
        {
            // Ends the socat process, which removes the pseudo-terminals, before the directory is
            // deleted.
            _socat.Kill();
            _socat.WaitForExit();
            Directory.Delete(_dir, true);
        }
    }

    private static RS232SettingsBase Port(string device)
    {
        // Only the port name differs from the defaults for device type None.
        var comPort = RS232SettingsBase.GetDefaults(RS232DeviceType.None);
        comPort.PortName = device;
        return comPort;
    }

    [Fact]
    public void SerialPortDataReceivedSendsData()
    {
        using var pty = new PtyPair();
        Guid serial = Guid.NewGuid(), received = Guid.NewGuid(), send = Guid.NewGuid();
        // The terminator is the two characters backslash and n (a verbatim string), while the
        // written data uses real newlines; only the second line starts with OK, so a single ACK
        // reply is expected.
        var config = new SerialConfig { ComPort = Port(pty.Device), MessageTerminator = @"\n" };
        config.DataReceivedConfigurations.Add(new() { Id = received, ValueFilter = "^OK" });
        config.SendDataConfigurations.Add(new() { Id = send, Data = "ACK" });
        Save(serial, config);
        Start([(FeatureProviderIdentifiers.SerialPort, serial)], Link(serial, received, serial, send));

        Assert.Contains("ACK\n", pty.Exchange("NOK 1\nOK 2\n", "ACK\n"));
    }

    [Fact]
    public void PrivaViaDataReceivedSendsCommand()
    {
        using var pty = new PtyPair();
        Guid privaVia = Guid.NewGuid(), received = Guid.NewGuid(), send = Guid.NewGuid();
        var config = new PrivaViaConfig { ComPort = Port(pty.Device), CheckBindingCount = false };
        config.DefaultConfigurations.Add(new DefaultConfiguration(received, "data", "EventDataReceived"));
        config.SendCommandConfigurations.Add(new() { Id = send, Command = "STAT" });
        Save(privaVia, config);
        Start([(FeatureProviderIdentifiers.DrariLioCpk, privaVia)], Link(privaVia, received, privaVia, send));
        Thread.Sleep(500); // the provider opens its port on a worker thread

        // The device side sends STAT:00 ending in ETX, and the provider is expected to send STAT
        // framed by STX and ETX.
        Assert.Contains("\u0002STAT\u0003", pty.Exchange("STAT:00\u0003", "\u0003"));
    }

    /// <summary>The PCAN gateway stand-in with node 4711, and ZallaVo settings that reach it.</summary>
    private static PcanGateway.Gateway ZallaVoGateway(out ZallaVoConfig config)
    {
        // Two free ports: one the gateway listens on, the other used by the provider as its local
        // port.
        int gatewayPort = FreePort(), hostPort = FreePort();
        var gateway = new PcanGateway.Gateway(gatewayPort, hostPort, 4711);
        gateway.Start();
        // Host and Port reach the gateway; LocalPort is the second port handed to the gateway.
        config = new ZallaVoConfig { Host = "127.0.0.1", Port = gatewayPort, LocalPort = hostPort };
        return gateway;
    }

    [Fact]
    public void ZallaVoSetOutputDrivesTheNodeOutput()
    {
        Guid zallaVo = Guid.NewGuid(), received = Guid.NewGuid(), setOutput = Guid.NewGuid();
        using var gateway = ZallaVoGateway(out var config);
        config.Nodes.Add(new() { Serialnumber = 4711 });
        config.SetOutputConfigurations.Add(new() { Id = setOutput, NodeChannelInfoConfigurations = { new(4711, 5, DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration.ChannelStates.High) } });
        Save(zallaVo, config);
        var cliptestConfig = SettingsBase.GetDefaults<CliptestConfig>(out _);
        cliptestConfig.HttpMessageConfigurations.Add(new() { Id = received });
        Save(_cliptest, cliptestConfig);
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest), (FeatureProviderIdentifiers.PMSret, zallaVo)], Link(_cliptest, received, zallaVo, setOutput));
        var cliptest = manager.GetFeatureProviders().Single(p => p.InstanceId == _cliptest);

        // Repeats the HTTP trigger every 200 ms until output 5 is High or 5 s have passed.
        var sw = Stopwatch.StartNew();
        do
        {
            cliptest.HandleRestMessageReceived(this, new DataExchangeEventArgs(new DataContainer(ProcessActions.HttpMessage, new XElement("Request"))));
            Thread.Sleep(200);
        } while (gateway.Nodes[4711].Outputs[5] != (int)DORLELIO.Library.DeviceCommunication.Ret.Enums.ChannelState.High && sw.ElapsedMilliseconds < 5000);

        Assert.Equal((int)DORLELIO.Library.DeviceCommunication.Ret.Enums.ChannelState.High, gateway.Nodes[4711].Outputs[5]);
        // Output 4 is not configured and must stay HighZ, so only the configured channel may be
        // driven.
        Assert.Equal((int)DORLELIO.Library.DeviceCommunication.Ret.Enums.ChannelState.HighZ, gateway.Nodes[4711].Outputs[4]);
    }

    [Fact]
    public void ZallaVoSetOutputDrivesTheFailureLevelForATestInError()
    {
        Guid zallaVo = Guid.NewGuid(), changed = Guid.NewGuid(), setOutput = Guid.NewGuid();
        using var gateway = ZallaVoGateway(out var config);
        config.Nodes.Add(new() { Serialnumber = 4711, Channels = { new(0, false, 1, false, ""), new(1, false, 2, true, "") } });
        config.SetOutputConfigurations.Add(new() { Id = setOutput });
        Save(zallaVo, config);
        var cliptestConfig = SettingsBase.GetDefaults<CliptestConfig>(out _);
        // All test statuses trigger the event, without any delay.
        cliptestConfig.TestChangedConfigurations.Add(new() { Id = changed, TestStatus = EventingTestStatus.All, SecondsExecutionDelay = 0 });
        Save(_cliptest, cliptestConfig);
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest), (FeatureProviderIdentifiers.PMSret, zallaVo)], Link(_cliptest, changed, zallaVo, setOutput));
        var cliptest = manager.GetFeatureProviders().Single(p => p.InstanceId == _cliptest);

        // repeated until the gateway's node is known: writes to an unknown node are dropped
        for (var sw = Stopwatch.StartNew(); gateway.Nodes[4711].Outputs[0] + gateway.Nodes[4711].Outputs[1] == 0 && sw.ElapsedMilliseconds < 5000; Thread.Sleep(200))
            cliptest.HandleTestChanged(this, new TestChangedEventArgs(new Test { Type = TestType.ClipTest, Status = TestStatus.Error, Workplace = "WP1" }));

        // For a test in Error with these two channels, output 0 must be High and output 1 Low.
        Assert.Equal((int)DORLELIO.Library.DeviceCommunication.Ret.Enums.ChannelState.High, gateway.Nodes[4711].Outputs[0]);
        Assert.Equal((int)DORLELIO.Library.DeviceCommunication.Ret.Enums.ChannelState.Low, gateway.Nodes[4711].Outputs[1]);
    }

    [Fact]
    public void ConditionBlocksItsAction()
    {
        Guid started = Guid.NewGuid(), notSkipped = Guid.NewGuid(), log = Guid.NewGuid();
        var config = CliptestWithLog(log);
        config.DefaultConfigurations.Add(new DefaultConfiguration(started, "started", nameof(EventCliptestStarted)));
        config.TestNotSkippedConfigurations.Add(new() { Id = notSkipped });
        Save(_cliptest, config);
        var link = Link(_cliptest, started, _cliptest, log);
        // The link runs its action only if the test-not-skipped condition holds.
        link.Conditions.Add(new ConditionConfiguration { ProviderId = _cliptest, ConditionId = notSkipped });
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest)], link);
        var provider = manager.GetFeatureProviders().Single();

        provider.HandleTestChanged(this, new TestChangedEventArgs(new Test { Type = TestType.ClipTest, Status = TestStatus.Created, Workplace = "WP-skipped", Skipped = true }));
        provider.HandleTestChanged(this, new TestChangedEventArgs(new Test { Type = TestType.ClipTest, Status = TestStatus.Created, Workplace = "WP-tested" }));

        // The skipped test is raised first, so any line it logged comes before WP-tested and would
        // already have been moved into _seen by Logged.
        Assert.True(Logged("WP-tested"));
        Assert.DoesNotContain(_seen, l => l.Contains("WP-skipped"));
        // An execute count of 1 shows that the action ran for the tested test only.
        Assert.Equal(1, manager.GetEventActionLinks().Single().Action.ExecuteCount);
    }

    [Fact]
    public void DevantechSendCommandSwitchesTheRelays()
    {
        using var pty = new PtyPair();
        Guid devantech = Guid.NewGuid(), received = Guid.NewGuid(), send = Guid.NewGuid();
        var config = new DevantechConfig { ComPort = Port(pty.Device) };
        // Both relays are set active in the command sent by this action.
        config.SendCommandConfigurations.Add(new() { Id = send, Relay1Active = true, Relay2Active = true });
        Save(devantech, config);
        var cliptestConfig = SettingsBase.GetDefaults<CliptestConfig>(out _);
        cliptestConfig.HttpMessageConfigurations.Add(new() { Id = received });
        Save(_cliptest, cliptestConfig);
        var manager = Start([(FeatureProviderIdentifiers.Cliptest, _cliptest), (FeatureProviderIdentifiers.DevantechSerial, devantech)], Link(_cliptest, received, devantech, send));

        manager.GetFeatureProviders().Single(p => p.InstanceId == _cliptest).HandleRestMessageReceived(this, new DataExchangeEventArgs(new DataContainer(ProcessActions.HttpMessage, new XElement("Request"))));

        // Writes nothing and reads until a 0x03 byte arrives, then expects the byte pair in the
        // assertion.
        Assert.Contains("\u005C\u0003", pty.Exchange("", "\u0003"));
    }

    [Fact]
    public void OpcUaWriteRaisesItemChangedOfTheServer()
    {
        Guid server = Guid.NewGuid(), itemChanged = Guid.NewGuid(), log = Guid.NewGuid();
        int port = FreePort();
        // The tag XML defines a Door item below Cliptest, and the client writes to the node id
        // built from that path.
        var serverConfig = new OpcServerConfig { Port = port, TagConfiguration = "<Cliptest><Door /></Cliptest>" };
        serverConfig.ItemChangedConfigurations.Add(new() { Id = itemChanged, Item = "Door" });
        Save(server, serverConfig);
        Save(_cliptest, CliptestWithLog(log));
        Start([(FeatureProviderIdentifiers.OpcUaServer, server), (FeatureProviderIdentifiers.Cliptest, _cliptest)], Link(server, itemChanged, _cliptest, log));
        // Waits up to 5 s for the server port to accept TCP connections before connecting.
        for (var sw = Stopwatch.StartNew(); !PortOpen(port) && sw.ElapsedMilliseconds < 5000;)
            Thread.Sleep(50);

        // 066's client, as 020 uses it (020's provider builds WPF view models that cannot load here)
        using var client = new DORLELIO.UA.Opc.Client.Extended.OpcClient("test");
        Assert.Equal(DORLELIO.UA.Opc.Client.Extended.Enums.OperationStatus.Good, client.Connect($"opc.tcp://127.0.0.1:{port}/DORLELIO/UA/Opc/Server").OperationStatus);
        client.WriteValue("ns=2;s=Cliptest.Door", "open");

        // On failure, the first 30 log lines seen are shown.
        Assert.True(Logged("<Message>open</Message>"), string.Join("\n", _seen.Take(30)));
    }

    /// <summary>
    /// Returns true only if a TCP connection to the loopback port succeeds.
    /// </summary>
    private static bool PortOpen(int port)
    {
        try
        {
            using var tcp = new TcpClient();
            tcp.Connect(IPAddress.Loopback, port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
