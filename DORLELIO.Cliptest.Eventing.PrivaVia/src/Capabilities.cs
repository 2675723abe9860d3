/*
 * Defines the actions and events of a tool provider. Actions do no work themselves. Execute raises
 * an event for its subscribers, carrying the test from the event data, no data, or the configured
 * command, and returns a result with the action's Id. An event fires when its public method is
 * called; that method serializes a ClipStatus or a ServerMessage into the event data and passes it
 * to OnOccurred. Capabilities without settings of their own save a DefaultConfiguration entry
 * keyed by Id. ActionSendCommand keeps its entry in SendCommandConfigurations and edits it through
 * a view model created on first access to its control.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.PrivaVia.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.PrivaVia;

/// <summary>
/// Base of the capabilities without a configuration of their own: stored as a DefaultConfiguration entry.
/// </summary>
public abstract class PrivaViaDefaultAction : ActionBase
{
    protected PrivaViaDefaultAction(Guid instanceId, string instanceName, string providerName, Guid id, string name)
        : base(instanceId, instanceName, providerName, id, name) { }

    /// <summary>
    /// Delegates with Guid.Empty and a null name.
    /// </summary>
    public PrivaViaDefaultAction(Guid instanceId, string instanceName, string providerName)
        : this(instanceId, instanceName, providerName, Guid.Empty, null) { }

    public override bool AllowDuplication => false;

    /// <summary>
    /// GetType().Name stores the concrete class name, such as "ActionResetBindingClips", so this
    /// one method serves every subclass.
    /// </summary>
    public override void SaveSettings(SettingsBase configuration) => PrivaViaDefaults.Save(configuration, Id, Name, GetType().Name);
}

public abstract class PrivaViaDefaultEvent : EventBase
{
    protected PrivaViaDefaultEvent(Guid instanceId, string instanceName, string providerName, Guid id, string name)
        : base(instanceId, instanceName, providerName, id, name) { }

    public override bool AllowDuplication => false;

    public override void SaveSettings(SettingsBase configuration) => PrivaViaDefaults.Save(configuration, Id, Name, GetType().Name);

    /// <summary>
    /// A null message gives null event data instead of serialized text; EventBindingTooMuch raises
    /// this way.
    /// </summary>
    protected void Raise(ServerMessage message) => OnOccurred(new FeatureProviderEventArgs(message is null ? null : Helper.Serialize(message, false)));
}

internal static class PrivaViaDefaults
{
    public static void Save(SettingsBase configuration, Guid id, string name, string type)
    {
        // Only a ProviderConfiguration holds the default list; any other settings object leaves
        // nothing saved.
        if (configuration is not ProviderConfiguration providerConfiguration)
        {
            return;
        }
        // Removing by Id first keeps one entry per capability, so repeated saves replace the
        // entry.
        providerConfiguration.DefaultConfigurations.RemoveAll(c => c.Id == id);
        providerConfiguration.DefaultConfigurations.Add(new DefaultConfiguration(id, name, type));
    }
}

/// <summary>
/// Takes the binding clips of the test in the event data.
/// </summary>
public class ActionSetBindingClips : PrivaViaDefaultAction
{
    public ActionSetBindingClips(Guid instanceId, string instanceName, string providerName) : base(instanceId, instanceName, providerName) { }
    public ActionSetBindingClips(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }
    /// <summary>
    /// The settings argument is ignored, since the capability has no settings of its own; only id
    /// and name are used.
    /// </summary>
    public ActionSetBindingClips(Guid instanceId, string instanceName, string providerName, SettingsBase configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

    public event EventHandler<SetBindingClipsEventArgs> SetBindingClips;

    public override string CapDefaultName => "Set binding clips";
    public override string Description => "Takes the binding clips (configured prefix) of the test";
    public override EventActionTypes SupportedDataTypes => EventActionTypes.Test;

    public override ActionResult Execute(FeatureProviderEventArgs args)
    {
        // args.Data is read as a serialized Test, and handlers receive it wrapped in
        // SetBindingClipsEventArgs.
        SetBindingClips?.Invoke(this, new SetBindingClipsEventArgs(Helper.Deserialize<Test>(args.Data)));
        return new ActionResult(Id);
    }
}

/// <summary>
/// Reopens the done binding clips.
/// </summary>
public class ActionResetBindingClips : PrivaViaDefaultAction
{
    public ActionResetBindingClips(Guid instanceId, string instanceName, string providerName) : base(instanceId, instanceName, providerName) { }
    public ActionResetBindingClips(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }
    public ActionResetBindingClips(Guid instanceId, string instanceName, string providerName, SettingsBase configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

    public event EventHandler ResetBindingClips;

    public override string CapDefaultName => "Reset binding clips";
    public override string Description => "Reopens the done binding clips";
    public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

    public override ActionResult Execute(FeatureProviderEventArgs args)
    {
        // Raised with EventArgs.Empty, so the incoming event data is not used and all data types
        // are accepted.
        ResetBindingClips?.Invoke(this, EventArgs.Empty);
        return new ActionResult(Id);
    }
}

/// <summary>
/// Sends the configured command to the tool.
/// </summary>
public class ActionSendCommand : ActionBase
{
    /// <summary>
    /// Replaced by SaveSettings and Update. The view model and control are created together on the
    /// first read of ConfigurationControl and then reused.
    /// </summary>
    private SendCommandConfiguration _configuration;
    private SendCommandConfigurationViewModel _configurationViewModel;
    private object _configurationControl;

    /// <summary>
    /// Starts with a fresh SendCommandConfiguration, Guid.Empty and a null name.
    /// </summary>
    public ActionSendCommand(Guid instanceId, string instanceName, string providerName)
        : this(instanceId, instanceName, providerName, new SendCommandConfiguration(), Guid.Empty, null) { }

    public ActionSendCommand(Guid instanceId, string instanceName, string providerName, SendCommandConfiguration configuration, Guid id, string name)
        : base(instanceId, instanceName, providerName, id, name)
    {
        _configuration = configuration;
    }

    public event EventHandler<SendCommandEventArgs> SendCommand;

    public override SettingsBase Configuration => _configuration;
    public override string CapDefaultName => "Send command";
    public override string Description => "Sends a command to the cable tie tool";
    /// <summary>
    /// Several instances are allowed, each keeping its own command under its own Id.
    /// </summary>
    public override bool AllowDuplication => true;
    public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

    public override object ConfigurationControl
    {
        get
        {
            // Built once, so later reads return the same control. The view model stays on the
            // configuration current at creation until Update hands it a new one.
            if (_configurationControl != null) return _configurationControl;
            _configurationViewModel = new SendCommandConfigurationViewModel(_configuration);
            _configurationControl = new SendCommandConfigurationView(_configurationViewModel);
            return _configurationControl;
        }
    }

    public override ActionResult Execute(FeatureProviderEventArgs args)
    {
        // Sends the command of the configuration held now, so after Update or SaveSettings the new
        // command is used.
        SendCommand?.Invoke(this, new SendCommandEventArgs(_configuration.Command));
        return new ActionResult(Id);
    }

    /// <summary>
    /// Replaces this action's entry in SendCommandConfigurations with the view model's edited copy,
    /// or with the held configuration if no view model exists. The entry is stamped with this
    /// action's Id and Name and becomes the current configuration.
    /// </summary>
    public override void SaveSettings(SettingsBase configuration)
    {
        if (configuration is not ProviderConfiguration providerConfiguration)
        {
            return;
        }
        providerConfiguration.SendCommandConfigurations.RemoveAll(c => c.Id == Id);
        // _configurationViewModel is null until ConfigurationControl has been read, so an action
        // never shown saves its held configuration unchanged.
        var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
        newConfiguration.Id = Id;
        newConfiguration.Name = Name;
        providerConfiguration.SendCommandConfigurations.Add(newConfiguration);
        _configuration = newConfiguration;
    }

    public override void Update(SettingsBase configuration)
    {
        // Looks up the entry with this action's Id in the new provider configuration. With no
        // match, or with settings of another type, the current configuration stays as it is.
        var newConfiguration = (configuration as ProviderConfiguration)?.SendCommandConfigurations.FirstOrDefault(c => c.Id == Id);
        if (newConfiguration == null) return;
        _configuration = newConfiguration;
        // Keeps an already built view model in step with the new entry.
        _configurationViewModel?.Update(_configuration);
    }
}

/// <summary>
/// Raised with the clip status of a binding clip closed (good tie) or reopened.
/// </summary>
public class EventBindingClipReceived : PrivaViaDefaultEvent
{
    public EventBindingClipReceived(Guid instanceId, string instanceName, string providerName) : base(instanceId, instanceName, providerName, Guid.Empty, null) { }
    public EventBindingClipReceived(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }
    public EventBindingClipReceived(Guid instanceId, string instanceName, string providerName, SettingsBase configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

    public override string CapDefaultName => "Binding clip received";
    public override string Description => "Raised when a binding clip is closed or reopened";
    public override EventActionTypes EventDataType => EventActionTypes.ClipStatus;

    /// <summary>
    /// Serializes the clip status itself into the event data; no ServerMessage wraps it.
    /// </summary>
    public void ClipReceived(ClipStatus clipStatus) => OnOccurred(new FeatureProviderEventArgs(Helper.Serialize(clipStatus, false)));
}

public class EventBindingFaulted : PrivaViaDefaultEvent
{
    public EventBindingFaulted(Guid instanceId, string instanceName, string providerName) : base(instanceId, instanceName, providerName, Guid.Empty, null) { }
    public EventBindingFaulted(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }
    public EventBindingFaulted(Guid instanceId, string instanceName, string providerName, SettingsBase configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

    public override string CapDefaultName => "Binding faulted";
    public override string Description => "Raised when the tool reports a faulted binding";
    public override EventActionTypes EventDataType => EventActionTypes.Text;

    /// <summary>
    /// Wraps the text in a ServerMessage with ResultCode.Failed. EventDataReceived uses the same
    /// process action with ResultCode.Success, so the two payloads differ only in result code and
    /// text.
    /// </summary>
    public void Raise(string message) => Raise(new ServerMessage(ProcessActions.SerialOEPDataAvailable, ResultCode.Failed, message));
}

public class EventBindingTooMuch : PrivaViaDefaultEvent
{
    public EventBindingTooMuch(Guid instanceId, string instanceName, string providerName) : base(instanceId, instanceName, providerName, Guid.Empty, null) { }
    public EventBindingTooMuch(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }
    public EventBindingTooMuch(Guid instanceId, string instanceName, string providerName, SettingsBase configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

    public override string CapDefaultName => "Binding too much";
    public override string Description => "Raised when more bindings are made than requested";
    public override EventActionTypes EventDataType => EventActionTypes.None;

    /// <summary>
    /// The null message makes the event data null, matching EventDataType None.
    /// </summary>
    public void Raise() => Raise((ServerMessage)null);
}

/// <summary>
/// Raised with the process data of every message of the tool.
/// </summary>
public class EventDataReceived : PrivaViaDefaultEvent
{
    public EventDataReceived(Guid instanceId, string instanceName, string providerName) : base(instanceId, instanceName, providerName, Guid.Empty, null) { }
    public EventDataReceived(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }
    public EventDataReceived(Guid instanceId, string instanceName, string providerName, SettingsBase configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

    public override string CapDefaultName => "Data received";
    public override string Description => "Raised with the process data of the tool";
    public override EventActionTypes EventDataType => EventActionTypes.Text;

    /// <summary>
    /// Every message text is wrapped as a successful ServerMessage before being serialized.
    /// </summary>
    public void DataReceived(string data) => Raise(new ServerMessage(ProcessActions.SerialOEPDataAvailable, ResultCode.Success, data));
}
