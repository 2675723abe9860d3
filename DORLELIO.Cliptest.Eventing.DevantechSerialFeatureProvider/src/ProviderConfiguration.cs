/*
 * Stores the serial provider's COM port settings and its send-command actions, each with the
 * wanted on/off state of relay 1 and relay 2. The view model copies both relay flags in when it is
 * built, and Save copies them out into a new configuration.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.DevantechSerialFeatureProvider.Configuration;

public class ProviderConfiguration : SettingsBase
{
    [Setting] public RS232SettingsBase ComPort { get; set; } = new RS232SettingsBase(RS232DeviceType.None);

    [Setting] public List<SendCommandConfiguration> SendCommandConfigurations { get; set; } = [];
}

/// <summary>
/// The states the send-command action sets on relay 1 and relay 2.
/// </summary>
public class SendCommandConfiguration : CapabilityConfigurationBase
{
    [Setting(false)] public bool Relay1Active { get; set; }

    [Setting(false)] public bool Relay2Active { get; set; }
}

public class SendCommandConfigurationViewModel : ConfigurationViewModelBase
{
    private bool _relay1Active;
    private bool _relay2Active;

    /// <summary>
    /// Unlike equality-checked setters, these notify on every assignment, even when the value is
    /// unchanged.
    /// </summary>
    public bool Relay1Active { get => _relay1Active; set { _relay1Active = value; RaisePropertyChanged(); } }
    public bool Relay2Active { get => _relay2Active; set { _relay2Active = value; RaisePropertyChanged(); } }

    /// <summary>
    /// The configuration must not be null, because the first property read would throw.
    /// </summary>
    public SendCommandConfigurationViewModel(SendCommandConfiguration configuration)
    {
        Relay1Active = configuration.Relay1Active;
        Relay2Active = configuration.Relay2Active;
    }

    /// <summary>
    /// Only the two relay flags are copied into the new object.
    /// </summary>
    public SendCommandConfiguration Save() => new() { Relay1Active = Relay1Active, Relay2Active = Relay2Active };
}
