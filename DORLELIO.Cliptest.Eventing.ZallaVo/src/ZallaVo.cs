/*
 * Connects the IO nodes to the eventing system. The provider builds one output action for each
 * stored SetOutput configuration and one input event for each stored ClipReceived configuration;
 * when a list is empty, it builds one default instead. Actions raise WriteOutput or WriteOutputs,
 * and the provider forwards these to the communicator while one exists. The communicator's
 * InputChanged goes to every EventClipReceived, and each one filters by its own node channel list
 * before raising Occurred. Start creates the communicator, while Stop and Dispose detach and drop
 * it; the view model edits host, port and nodes.
 */
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.EventConfigurations.ClipReceivedConfiguration;
using DORLELIO.Library.DeviceCommunication.Ret;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo;

/// <summary>
/// DORLELIO.Ret IO nodes behind a PCAN gateway: sets outputs (ActionSetOutput) and reports input changes (EventClipReceived).
/// </summary>
public class ZallaVo : FeatureProviderBase
{
    public static string FeatureProviderName = "DORLELIO.Ret";
    public static string FeatureProviderDescription = "Communicates to DORLELIO.Ret";
    public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.PMSret;

    public sealed override Guid Id => FeatureProviderGuid;
    public sealed override string Name => FeatureProviderName;
    public sealed override string Description => FeatureProviderDescription;

    /// <summary>
    /// This is null when Configuration holds some other settings type. Start would then throw, and
    /// the exception is caught and logged there.
    /// </summary>
    private ProviderConfiguration _configuration => Configuration as ProviderConfiguration;
    /// <summary>
    /// Null before Start and after Stop. Both write handlers use ?., so outputs requested at those
    /// times are dropped without an error.
    /// </summary>
    private Communicator? _communicator;

    public ZallaVo(Guid instanceId, string instanceName) : base(instanceId, instanceName)
    {
        // The configuration is loaded once here. The same object feeds the view model,
        // Configuration and the capability list.
        var configuration = LoadConfiguration();
        ConfigurationViewModel = new ProviderConfigurationViewModel(configuration);
        Configuration = configuration;
        InitCapabilities(configuration);
    }

    protected override void InitCapabilities(SettingsBase settings)
    {
        if (settings is not ProviderConfiguration configuration)
            return;

        Capabilities.Clear();
        // When no SetOutput configuration is stored, one default action is created. The provider
        // thus always offers an action, and every action receives the same node list.
        var setOutputs = configuration.SetOutputConfigurations.Any()
            ? configuration.SetOutputConfigurations.Select(c => new ActionSetOutput(InstanceId, InstanceName, Name, c, configuration.Nodes, c.Id, c.Name))
            : new[] { new ActionSetOutput(InstanceId, InstanceName, Name, configuration.Nodes) };
        foreach (var action in setOutputs)
        {
            // The handlers reach the device only through _communicator. Actions can therefore be
            // wired here, before Start has created it.
            action.WriteOutput += Action_WriteOutput;
            action.WriteOutputs += Action_WriteOutputs;
            Capabilities.Add(action);
        }
        // Same rule for events: one per stored ClipReceived configuration, or a single default one
        // with Guid.Empty as its id.
        Capabilities.AddRange(configuration.ClipReceivedConfigurations.Any()
            ? configuration.ClipReceivedConfigurations.Select(c => new EventClipReceived(InstanceId, InstanceName, Name, c, c.Id, c.Name))
            : new[] { new EventClipReceived(InstanceId, InstanceName, Name) });
    }

    private void Action_WriteOutput(object? sender, WriteOutputEventArgs e) => _communicator?.SetOutput(e.Channel, e.State, e.Serialnumber);

    private void Action_WriteOutputs(object? sender, WriteOutputsEventArgs e) => _communicator?.SetOutputs(e.ChannelInfos, e.Serialnumber);

    /// <summary>
    /// A change reported without a node is passed on as serial 0. It then matches only entries
    /// configured for serial number 0.
    /// </summary>
    private void Communicator_InputChanged(object? sender, Library.DeviceCommunication.Ret.EventArgs.InputChangedEventArgs e)
    {
        foreach (var clipReceived in Capabilities.OfType<EventClipReceived>())
            clipReceived.InputChanged(e.Node?.SerialNumber ?? 0, e.Channel, e.State);
    }

    /// <summary>
    /// Only actions receive the master data; events do not.
    /// </summary>
    public override void UpdateMasterData(MasterData masterdata)
    {
        foreach (var action in Capabilities.OfType<ActionSetOutput>())
            action.Masterdata = masterdata;
    }

    public override void Start()
    {
        try
        {
            // Stopping first releases any running communicator, so calling Start twice replaces
            // the connection instead of leaving two open.
            Stop();
            // The communicator gets host, port, the serial number of every configured node and the
            // local port.
            _communicator = new Communicator(_configuration.Host, _configuration.Port, _configuration.Nodes.Select(n => n.Serialnumber), _configuration.LocalPort);
            // The handler is attached before Start, so input changes reported as soon as the
            // communicator runs reach the events.
            _communicator.InputChanged += Communicator_InputChanged;
            _communicator.Start();
        }
        catch (Exception ex)
        {
            // Failures are only logged, never rethrown, so the caller cannot tell from Start
            // whether the connection exists.
            Logger.Log(LogLevels.Error, ex, LogDestination.File);
        }
    }

    public override void Stop()
    {
        if (_communicator is null)
            return;
        // Detaches the handler, then stops and disposes the communicator. Setting the field to
        // null makes a second Stop a no-op.
        _communicator.InputChanged -= Communicator_InputChanged;
        _communicator.Stop();
        _communicator.Dispose();
        _communicator = null;
    }

    protected override SettingsBase LoadConfiguration(string? path = null)
    {
        try
        {
            // Without a path, the file is the instance's own settings file, named after InstanceId
            // plus ".settings".
            var result = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);
            if (result.Exception is not null)
                Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
            // A read error is logged, but a result is still returned: the current settings when
            // present, else the defaults.
            return result.CurrentSettings ?? result.DefaultSettings;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.File);
            // If reading throws, the provider starts from default settings instead of failing
            // construction.
            return SettingsBase.GetDefaults<ProviderConfiguration>(out _);
        }
    }

    protected override SettingsBase ImportConfiguration(XElement settings)
    {
        // Same fallback as LoadConfiguration, but an exception thrown by Import is not caught
        // here.
        var result = SettingsBase.Import<ProviderConfiguration>(settings);
        if (result.Exception is not null)
            Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
        return result.CurrentSettings ?? result.DefaultSettings;
    }

    protected override void Dispose(bool disposing)
    {
        // The Disposed guard makes repeated Dispose calls harmless. The communicator is stopped
        // only on an explicit Dispose, not from a finalizer.
        if (Disposed)
            return;
        if (disposing)
            Stop();
        base.Dispose(disposing);
    }
}

/// <summary>
/// Raised when an input configured in the event's node channel list changes to the configured state;
/// the data is a ServerMessage "channel,state,serial".
/// </summary>
public class EventClipReceived : EventBase
{
    /// <summary>
    /// Used both as CapDefaultName and as the name of the default instance.
    /// </summary>
    private const string DefaultName = "Input Changed";
    private ClipReceivedConfiguration _configuration;

    public override SettingsBase? Configuration => _configuration;
    public override string CapDefaultName => DefaultName;
    public override string Description => "Raised when a configured input changes";
    public override bool AllowDuplication => true;
    public override EventActionTypes EventDataType => EventActionTypes.ServerMessage;

    public EventClipReceived(Guid instanceId, string instanceName, string providerName)
        : this(instanceId, instanceName, providerName, new ClipReceivedConfiguration(), Guid.Empty, DefaultName) { }

    public EventClipReceived(Guid instanceId, string instanceName, string providerName, ClipReceivedConfiguration configuration, Guid id, string name)
        : base(instanceId, instanceName, providerName, id, name)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// An entry matches on equal serial number and channel when its state is Toggle, or when it is
    /// High exactly when the reported state is High. Any non-High report counts as Low. Example:
    /// entry {1234, 3, Low} matches a Low report on channel 3 of node 1234 but not a High one, and
    /// a Toggle entry matches both.
    /// </summary>
    public void InputChanged(uint serialnumber, int channel, Library.DeviceCommunication.Ret.Enums.ChannelState state)
    {
        if (!_configuration.NodeChannelInfoConfigurations.Any(c => c.Serialnumber == serialnumber && c.Channel == channel
                && (c.State == ChannelStates.Toggle || (c.State == ChannelStates.High) == (state == Library.DeviceCommunication.Ret.Enums.ChannelState.High))))
            return;
        // The payload renders the state by its enum name, for example "3,High,1234" for channel 3,
        // state High, node 1234.
        OnOccurred(new FeatureProviderEventArgs(Helper.Serialize(new ServerMessage(ProcessActions.ClipStatusReceived, ResultCode.Success, $"{channel},{state},{serialnumber}"), false)));
    }

    public override void SaveSettings(SettingsBase configuration)
    {
        if (configuration is not ProviderConfiguration pc)
            return;
        // Removing by Id before adding keeps one stored entry per event, however often it is
        // saved. The id and name are copied from the capability so a rename persists.
        pc.ClipReceivedConfigurations.RemoveAll(c => c.Id == Id);
        _configuration.Id = Id;
        _configuration.Name = Name;
        // Adds this event's own configuration object, not a copy, so later changes to it also show
        // in pc.
        pc.ClipReceivedConfigurations.Add(_configuration);
    }
}

public static class StringDelimiters
{
    public const char Comma = ',';
}

/// <summary>
/// Every setter raises PropertyChanged and NotifySettingsChanged, so Update also reports the
/// settings as changed.
/// </summary>
public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
{
    private string _host;
    private int _port;

    public string Host { get => _host; set { _host = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
    public int Port { get => _port; set { _port = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
    public List<Configuration.ProviderConfiguration.Node> Nodes { get; private set; } = new();

    public ProviderConfigurationViewModel(SettingsBase settings) => Update(settings);

    /// <summary>
    /// Only Host, Port and Nodes are set; LocalPort and both capability lists keep the values a new
    /// ProviderConfiguration starts with. Nodes is the same list object, not a copy.
    /// </summary>
    public override SettingsBase Save() => new ProviderConfiguration { Host = Host, Port = Port, Nodes = Nodes };

    public override void Update(SettingsBase settings)
    {
        // Any other settings type is ignored and leaves the current values in place.
        if (settings is not ProviderConfiguration configuration) return;
        Host = configuration.Host;
        Port = configuration.Port;
        Nodes = configuration.Nodes;
    }
}
