/*
 * Drives a Devantech relay board over a serial port. The constructor loads the settings, builds
 * one send-command action per stored configuration, and subscribes to each action's SendCommand
 * event. Actions added or removed later are hooked up or unhooked the same way. When an action
 * runs, it raises a two-byte frame, and the provider writes that frame to the port, opening the
 * port first if it is not open. Start closes any previous port before opening a new one from the
 * configured port settings. Errors while opening or writing are logged to the file, not thrown.
 * The exported factory creates the instances.
 */
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.DevantechSerialFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.DevantechSerialFeatureProvider;

/// <summary>
/// Devantech USB/serial relay board: the send-command action switches its two relays (command 0x5C, state byte 0-3).
/// </summary>
public class DevantechSerialFeatureProvider : FeatureProviderBase
{
    public static string FeatureProviderName = "Devantech Serial";
    public static string FeatureProviderDescription = "Switches the relays of a Devantech serial relay board";
    public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.DevantechSerial;

    public sealed override Guid Id => FeatureProviderGuid;
    public sealed override string Name => FeatureProviderName;
    public sealed override string Description => FeatureProviderDescription;

    /// <summary>
    /// The cast is made on each access and yields null when Configuration is another type. Start
    /// then fails at its ComPort access, and the error is logged.
    /// </summary>
    private ProviderConfiguration _configuration => Configuration as ProviderConfiguration;
    private object _configurationControl;
    private SerialPort? _serialPort;

    /// <summary>
    /// The view is created on first access and reused afterwards. The cast throws if the view model
    /// is of another type.
    /// </summary>
    public override object ConfigurationControl => _configurationControl ??= new ProviderConfigurationView((ProviderConfigurationViewModel)ConfigurationViewModel);

    public DevantechSerialFeatureProvider(Guid instanceId, string instanceName) : base(instanceId, instanceName)
    {
        // The configuration is loaded first, then the view model and capabilities are built from
        // it, and only then is it assigned to Configuration.
        var configuration = LoadConfiguration();
        ConfigurationViewModel = new ProviderConfigurationViewModel(configuration);
        InitCapabilities(configuration);
        Configuration = configuration;
    }

    protected override void InitCapabilities(SettingsBase settings)
    {
        // Settings of another type leave the current capabilities as they are.
        if (settings is not ProviderConfiguration configuration)
            return;
        // Clearing before rebuilding keeps repeated calls from duplicating actions.
        Capabilities.Clear();
        Capabilities.AddRange(CreateOrDefaultWithConfig<ActionSendCommand, SendCommandConfiguration>(configuration.SendCommandConfigurations));
        foreach (var action in Capabilities.OfType<ActionSendCommand>())
            action.SendCommand += Action_SendCommand;
    }

    private void Action_SendCommand(object? sender, byte[] command)
    {
        try
        {
            // The port opens lazily. If opening fails, the Write below throws and the catch logs
            // it, so the command is dropped, not retried.
            if (_serialPort is null || !_serialPort.IsOpen)
                Start();
            _serialPort!.Write(command, 0, command.Length);
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.File);
        }
    }

    public override void Start()
    {
        try
        {
            // Stop runs first, so any port opened earlier is closed and disposed before a new one
            // is opened.
            Stop();
            var comPort = _configuration.ComPort;
            // The casts depend on the configured Parity and StopBits enums having the same numeric
            // values as System.IO.Ports.Parity and StopBits.
            _serialPort = new SerialPort(comPort.PortName, (int)comPort.BaudRate, (System.IO.Ports.Parity)comPort.Parity, (int)comPort.DataBits, (System.IO.Ports.StopBits)comPort.StopBits);
            _serialPort.Open();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.File);
        }
    }

    public override void Stop()
    {
        // The null-conditional calls make Stop before Start, or a second Stop, do nothing.
        _serialPort?.Close();
        _serialPort?.Dispose();
        _serialPort = null;
    }

    public override CapabilityBase AddCapability(CapabilityBase source)
    {
        // An ActionSendCommand is always built, whatever the source's type. It gets a new Guid,
        // and it gets a default configuration when the source's configuration is not a
        // SendCommandConfiguration.
        var capability = new ActionSendCommand(InstanceId, InstanceName, Name, source.Configuration as SendCommandConfiguration ?? new SendCommandConfiguration(), Guid.NewGuid(), source.Name);
        capability.SendCommand += Action_SendCommand;
        Capabilities.Add(capability);
        return capability;
    }

    public override CapabilityBase RemoveCapability(CapabilityBase source)
    {
        // Unsubscribing keeps a removed action from writing to the port.
        if (source is ActionSendCommand action)
            action.SendCommand -= Action_SendCommand;
        Capabilities.Remove(source);
        return source;
    }

    protected override SettingsBase LoadConfiguration(string? path = null)
    {
        // A null or empty path falls back to the provider's settings path.
        var result = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);
        if (result.Exception is not null)
            Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
        // A read error is logged, and the default settings stand in when nothing was read.
        return result.CurrentSettings ?? result.DefaultSettings;
    }

    protected override SettingsBase ImportConfiguration(XElement settings)
    {
        // Unlike LoadConfiguration, an import error is not logged here.
        var result = SettingsBase.Import<ProviderConfiguration>(settings);
        return result.CurrentSettings ?? result.DefaultSettings;
    }

    protected override void Dispose(bool disposing)
    {
        // The guard makes a second Dispose do nothing, and the port is closed only on an explicit
        // dispose.
        if (Disposed)
            return;
        if (disposing)
            Stop();
        base.Dispose(disposing);
    }
}

/// <summary>
/// Sets both relays of the board to the configured states.
/// </summary>
public class ActionSendCommand : ActionBase
{
    /// <summary>
    /// This is the first byte of every frame the action sends; the second byte holds the relay
    /// states.
    /// </summary>
    private const byte comdSetRelay = 0x5C;
    private SendCommandConfiguration _configuration;
    private SendCommandConfigurationViewModel? _configurationViewModel;
    private object? _configurationControl;

    public event EventHandler<byte[]>? SendCommand;

    public override SettingsBase Configuration => _configuration;
    public override string CapDefaultName => "Send Command";
    public override string Description => "Switches the relays";
    public override bool AllowDuplication => true;
    public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

    public override object ConfigurationControl => _configurationControl ??= new SendCommandConfigurationView(_configurationViewModel = new SendCommandConfigurationViewModel(_configuration));

    public ActionSendCommand(Guid instanceId, string instanceName, string providerName, SendCommandConfiguration configuration, Guid id, string name)
        : base(instanceId, instanceName, providerName, id, name)
    {
        _configuration = configuration;
    }

    public override ActionResult Execute(FeatureProviderEventArgs args)
    {
        // Relay 1 sets bit 0 and relay 2 sets bit 1. Relay 1 on with relay 2 off sends {0x5C, 1},
        // both on send {0x5C, 3}, and both off send {0x5C, 0}. The event args are ignored, and a
        // result is returned even if the write fails, because the provider's handler logs write
        // errors.
        SendCommand?.Invoke(this, new[] { comdSetRelay, (byte)((_configuration.Relay1Active ? 1 : 0) | (_configuration.Relay2Active ? 2 : 0)) });
        return new ActionResult(Id);
    }

    public override void SaveSettings(SettingsBase configuration)
    {
        if (configuration is not ProviderConfiguration providerConfiguration)
            return;
        // Removing by Id and then appending replaces this action's entry and moves it to the end
        // of the list. If the view was never opened, the current configuration is stored.
        providerConfiguration.SendCommandConfigurations.RemoveAll(c => c.Id == Id);
        var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
        // Id and Name come from the action, since the configuration Save returns may not carry
        // them.
        newConfiguration.Id = Id;
        newConfiguration.Name = Name;
        providerConfiguration.SendCommandConfigurations.Add(newConfiguration);
        _configuration = newConfiguration;
    }
}

/// <summary>
/// The MEF export lets the host discover this factory and create provider instances by Id.
/// </summary>
[Export(typeof(IFeatureProviderFactory))]
public class DevantechSerialFeatureProviderFactory : IFeatureProviderFactory
{
    public Guid FeatureProviderId => DevantechSerialFeatureProvider.FeatureProviderGuid;
    public string Name => DevantechSerialFeatureProvider.FeatureProviderName;
    public string Description => DevantechSerialFeatureProvider.FeatureProviderDescription;
    public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName) => new DevantechSerialFeatureProvider(instanceId, instanceName);
}
