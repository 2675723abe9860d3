/*
 * Holds the stored settings of the serial provider: the port, the message terminator and the lists
 * of per-capability configurations. Also holds a view model that edits the port and the
 * terminator. Update copies a ProviderConfiguration into the view model, and Save builds a new
 * ProviderConfiguration from it. Each changed value is reported through NotifySettingsChanged.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration
{
    public class ProviderConfiguration : SettingsBase
    {
        [XmlElement("ComPort")]
        [Setting]
        public RS232SettingsBase ComPort { get; set; }

        /// <summary>
        /// Because this is a verbatim string, the default is the two characters backslash and n,
        /// not a line feed.
        /// </summary>
        [Setting(@"\n")]
        public string MessageTerminator { get; set; }

        [Setting]
        public List<DataReceivedConfiguration> DataReceivedConfigurations { get; set; }

        [Setting]
        public List<SendDataConfiguration> SendDataConfigurations { get; set; }

        [Setting]
        public List<DefaultConfiguration> DefaultConfigurations { get; set; }

        [Setting]
        public List<DefaultConfiguration> ConditionConfigurations { get; set; }

        /// <summary>
        /// The lists start empty, so code such as EventDataReceived can search them and add to them
        /// without checking for null.
        /// </summary>
        public ProviderConfiguration()
        {
            DataReceivedConfigurations = new List<DataReceivedConfiguration>();
            SendDataConfigurations = new List<SendDataConfiguration>();
            DefaultConfigurations = new List<DefaultConfiguration>();
            ConditionConfigurations = new List<DefaultConfiguration>();
        }
    }

    public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
    {
        private RS232SettingsBaseViewModel _comPort;
        private string _messageTerminator;

        public RS232SettingsBaseViewModel ComPort
        {
            get => _comPort;
            set
            {
                // Compared by reference, so any new view model counts as a change. Update always
                // creates one and therefore always raises both notifications.
                if (ReferenceEquals(value, _comPort)) return;
                _comPort = value;
                RaisePropertyChanged();
                NotifySettingsChanged();
            }
        }

        public string MessageTerminator
        {
            get => _messageTerminator;
            set
            {
                if (value == _messageTerminator) return;
                _messageTerminator = value;
                RaisePropertyChanged();
                NotifySettingsChanged();
            }
        }

        public ProviderConfigurationViewModel()
        {
        }

        public ProviderConfigurationViewModel(SettingsBase settings) : this()
        {
            Update(settings);
        }

        /// <summary>
        /// The new object carries only the port and the terminator. Its capability lists are the
        /// empty ones from the constructor, and a null ComPort is saved as null.
        /// </summary>
        public override SettingsBase Save()
            => new ProviderConfiguration
            {
                ComPort = ComPort?.SaveChanges(),
                MessageTerminator = MessageTerminator
            };

        public override void Update(SettingsBase settings)
        {
            // Both null and any other settings type take this path and leave the current values
            // unchanged.
            if (settings is not ProviderConfiguration configuration)
            {
                Logger.Log(LogLevels.Error, $"Could not update {nameof(ProviderConfigurationViewModel)}. configuration is null", LogDestination.File);
                return;
            }

            // Wraps the port settings in a new view model on every update, replacing the previous
            // one.
            ComPort = new RS232SettingsBaseViewModel(configuration.ComPort);
            MessageTerminator = configuration.MessageTerminator;
        }
    }
}
