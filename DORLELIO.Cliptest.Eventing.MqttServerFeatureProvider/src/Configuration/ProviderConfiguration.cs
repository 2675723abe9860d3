/*
 * Defines the MQTT broker settings and their editing view model. Update copies port, auto-start,
 * user and password into the view model through its setters, and Save builds a new
 * ProviderConfiguration from those four values. The send and receive message lists are not carried
 * by the view model, so the saved object holds empty lists.
 */
using System.Collections.Generic;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration
{
    /// <summary>
    /// Broker port, start with the service, and the user/password clients must give (empty: no check).
    /// </summary>
    public class ProviderConfiguration : SettingsBase
    {
        /// <summary>
        /// The attribute default and the initializer both give 1883 and should stay the same.
        /// </summary>
        [Setting(1883)] public int Port { get; set; } = 1883;
        [Setting(true)] public bool AutoStart { get; set; } = true;
        [Setting("")] public string User { get; set; } = "";
        [Setting("")] public string Password { get; set; } = "";
        [Setting] public List<SendMessageConfiguration> SendMessageConfigurations { get; set; } = new List<SendMessageConfiguration>();
        [Setting] public List<MessageReceivedConfiguration> MessageReceivedConfigurations { get; set; } = new List<MessageReceivedConfiguration>();
    }

    public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
    {
        private int _port;
        private bool _autoStart;
        private string _user;
        private string _password;

        /// <summary>
        /// Every assignment, even of an equal value, raises a notification and marks the settings
        /// as changed. Running Update therefore always flags a change.
        /// </summary>
        public int Port { get => _port; set { _port = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
        public bool AutoStart { get => _autoStart; set { _autoStart = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
        public string User { get => _user; set { _user = value; RaisePropertyChanged(); NotifySettingsChanged(); } }
        public string Password { get => _password; set { _password = value; RaisePropertyChanged(); NotifySettingsChanged(); } }

        /// <summary>
        /// If the settings are not a ProviderConfiguration, the fields keep their defaults: 0,
        /// false and null.
        /// </summary>
        public ProviderConfigurationViewModel(SettingsBase settings) => Update(settings);

        public override SettingsBase Save() => new ProviderConfiguration { Port = Port, AutoStart = AutoStart, User = User, Password = Password };

        public override void Update(SettingsBase settings)
        {
            // A null or other settings type returns without logging and without changing any
            // field.
            if (settings is not ProviderConfiguration configuration) return;
            Port = configuration.Port;
            AutoStart = configuration.AutoStart;
            User = configuration.User;
            Password = configuration.Password;
        }
    }
}
