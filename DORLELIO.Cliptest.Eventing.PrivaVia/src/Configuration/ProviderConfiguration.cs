/*
 * Holds the stored settings of a serial tool provider, together with its list of raw send-command
 * capabilities, and the view models that edit them. Update copies values through the setters,
 * which raise the change notifications. Save builds a new settings object from the current
 * properties.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.PrivaVia.Configuration;

/// <summary>
/// COM port of the tool, prefix of the binding clip addresses and whether the bindings are counted.
/// </summary>
public class ProviderConfiguration : SettingsBase
{
    /// <summary>
    /// New instances start with an RS232 setting of device type None rather than a null port.
    /// </summary>
    [Setting] public RS232SettingsBase ComPort { get; set; } = new RS232SettingsBase(RS232DeviceType.None);

    [Setting("")] public string ClipAddressPrefix { get; set; } = "";

    [Setting(true)] public bool CheckBindingCount { get; set; } = true;

    [Setting] public List<SendCommandConfiguration> SendCommandConfigurations { get; set; } = [];

    [Setting] public List<DefaultConfiguration> DefaultConfigurations { get; set; } = [];
}

public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
{
    private RS232SettingsBase _comPort;
    private string _clipAddressPrefix;
    private bool _checkBindingCount;

    public RS232SettingsBase ComPort { get => _comPort; set { _comPort = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
    public string ClipAddressPrefix { get => _clipAddressPrefix; set { _clipAddressPrefix = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
    public bool CheckBindingCount { get => _checkBindingCount; set { _checkBindingCount = value; RaisePropertyChanged(); NotifySettingsChanged(); } }

    /// <summary>
    /// Because it fills through Update, a non-matching settings object leaves the port null, the
    /// prefix null and the count check false.
    /// </summary>
    public ProviderConfigurationViewModel(SettingsBase settings) => Update(settings);

    /// <summary>
    /// Only the port, the prefix and the count flag are copied; both capability lists in the result
    /// stay at their empty initializers.
    /// </summary>
    public override SettingsBase Save() => new ProviderConfiguration { ComPort = ComPort, ClipAddressPrefix = ClipAddressPrefix, CheckBindingCount = CheckBindingCount };

    public override void Update(SettingsBase settings)
    {
        // Null or any other settings type is ignored, and the current values stay.
        if (settings is not ProviderConfiguration configuration) return;
        ComPort = configuration.ComPort;
        ClipAddressPrefix = configuration.ClipAddressPrefix;
        CheckBindingCount = configuration.CheckBindingCount;
    }
}

/// <summary>
/// A raw command for the tool, sent between STX and ETX.
/// </summary>
public class SendCommandConfiguration : CapabilityConfigurationBase
{
    [Setting("")] public string Command { get; set; } = "";
}

public class SendCommandConfigurationViewModel : ConfigurationViewModelBase
{
    private string _command;

    public string Command { get => _command; set { _command = value; RaisePropertyChanged(); } }

    public SendCommandConfigurationViewModel(SendCommandConfiguration configuration) => Update(configuration);

    public SendCommandConfiguration Save() => new() { Command = Command };

    /// <summary>
    /// A null configuration sets Command to null, which Save then passes on unchanged.
    /// </summary>
    public void Update(SendCommandConfiguration configuration) => Command = configuration?.Command;
}
