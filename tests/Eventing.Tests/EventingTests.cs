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
using ZallaVoConfig = DORLELIO.Cliptest.Eventing.ZallaVo.ProviderConfiguration;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests;

public class EventingTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("cliptest-eventing").FullName;
    private readonly BlockingCollection<string> _log = new();
    private readonly List<IDisposable> _cleanup = new();
    private readonly Guid _cliptest = Guid.NewGuid();

    public EventingTests()
    {
        SettingsBase.DefaultFolder = _dir;
        Logger.SetLogPath(_dir);
        Logger.LogMessageAdded += OnLog;
    }

    private void OnLog(object sender, LogMessageEventArgs e) => _log.Add(e.LogMessage.Message ?? string.Empty);

    public void Dispose()
    {
        Logger.LogMessageAdded -= OnLog;
        _cleanup.Reverse();
        _cleanup.ForEach(d => d.Dispose());
        Directory.Delete(_dir, true);
    }

    private static void Save(Guid instanceId, SettingsBase settings) =>
        SettingsBase.Write(settings, Path.Combine(SettingsBase.DefaultFolder, Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder, Constants.AppConfigEventingFolder, instanceId + ".settings"));

    private static EventActionLinkConfiguration Link(Guid eventProvider, Guid eventId, Guid actionProvider, Guid actionId) =>
        new() { EventProviderId = eventProvider, EventId = eventId, ActionProviderId = actionProvider, ActionId = actionId };

    /// <summary>The event manager with the given provider instances (factory id, instance id) and links.</summary>
    private EventManager Start(IEnumerable<(Guid Factory, Guid Instance)> providers, params EventActionLinkConfiguration[] links)
    {
        var manager = new EventManager();
        _cleanup.Add(manager);
        manager.UpdateSettings(providers.Select(p => new FeatureProviderConfiguration { FeatureProviderId = p.Factory, InstanceId = p.Instance, InstanceName = p.Instance.ToString() }).ToList(), links.ToList());
        return manager;
    }

    private static T Provider<T>(EventManager manager) where T : FeatureProviderBase => manager.GetFeatureProviders().OfType<T>().Single();

    private readonly List<string> _seen = new();
    private bool AddSeen(string l) { _seen.Add(l); return true; }

    private bool Logged(string text, int timeout = 5000)
    {
        var sw = Stopwatch.StartNew();
        while (sw.ElapsedMilliseconds < timeout)
            if (_log.TryTake(out var line, 100) && AddSeen(line) && line.Contains(text))
                return true;
        File.WriteAllLines("/tmp/evtlog.txt", _seen);
        return false;
    }

    /// <summary>The Cliptest provider with a log-event-data action (id logId) and the given further configuration.</summary>
    private CliptestConfig CliptestWithLog(Guid logId)
    {
        var config = SettingsBase.GetDefaults<CliptestConfig>(out _);
        config.DefaultConfigurations.Add(new DefaultConfiguration(logId, "log", nameof(ActionLogEventData)));
        return config;
    }

    private static int FreePort()
    {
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
        timingConfig.TimerElapsedConfigurations.Add(new() { Id = elapsed, Interval = 100 });
        timingConfig.StartTimerConfigurations.Add(new() { Id = start });
        Save(timing, timingConfig);
        Save(_cliptest, CliptestWithLog(log));
        var manager = Start([(FeatureProviderIdentifiers.Timing, timing), (FeatureProviderIdentifiers.Cliptest, _cliptest)], Link(timing, elapsed, _cliptest, log));

        Provider<TimingFeatureProvider>(manager).Capabilities.OfType<ActionStartTimer>().Single().Execute(new FeatureProviderEventArgs(new XElement("Started", "by-test")));

        Assert.True(Logged("<Started>by-test</Started>"));
    }
}
