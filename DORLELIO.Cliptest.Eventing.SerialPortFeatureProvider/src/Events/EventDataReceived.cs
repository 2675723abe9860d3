/*
 * Implements the serial provider's data-received event. HandleData checks an incoming message
 * against an optional regular expression and, on a match, raises the event with the message
 * wrapped in a serialized ServerMessage. The event's settings are stored as one entry in
 * ProviderConfiguration.DataReceivedConfigurations, found by the event Id. SaveSettings writes the
 * edited entry back there and Update reads it out. The editing view and its view model are built
 * lazily, on the first access to ConfigurationControl.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Events
{
    public sealed class EventDataReceived : EventBase
    {
        private const string DefaultName = "Data Received";
        private DataReceivedConfiguration _configuration;
        private DataReceivedConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Raised when a serial message was received and terminated.";
        public override EventActionTypes EventDataType => EventActionTypes.DataReceived;

        /// <summary>
        /// Built once, on first access. Until then _configurationViewModel stays null, and
        /// SaveSettings and Update fall back to _configuration.
        /// </summary>
        public override object ConfigurationControl
        {
            get
            {
                if (_configurationControl != null) return _configurationControl;

                _configurationViewModel = new DataReceivedConfigurationViewModel(_configuration);
                _configurationControl = new DataReceivedConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        public EventDataReceived(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new DataReceivedConfiguration(), Guid.Empty, DefaultName)
        {
        }

        /// <summary>
        /// A blank or whitespace name falls back to DefaultName. The configuration object is stored
        /// by reference.
        /// </summary>
        public EventDataReceived(Guid instanceId, string instanceName, string providerName, DataReceivedConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, string.IsNullOrWhiteSpace(name) ? DefaultName : name)
        {
            _configuration = configuration;
        }

        public void HandleData(string data)
        {
            try
            {
                // An empty or null filter lets every message through.
                if (!string.IsNullOrEmpty(_configuration.ValueFilter))
                {
                    // The filter is a regular expression that may match anywhere in the text. With
                    // filter OK, both "OK" and "NOT OK" pass, while ^OK$ passes only "OK". A null
                    // message is tested as empty text but forwarded as null.
                    if (!Regex.IsMatch(data ?? string.Empty, _configuration.ValueFilter))
                    {
                        Logger.Log(LogLevels.Trace, $"{nameof(EventDataReceived)} - Configured filter value {_configuration.ValueFilter} not matching", LogDestination.File);
                        return;
                    }
                }

                // Wraps the message in a ServerMessage with SerialOEPDataAvailable and Success,
                // and hands its serialized form to listeners.
                var e = Helper.Serialize(new ServerMessage(ProcessActions.SerialOEPDataAvailable, ResultCode.Success, data), false);
                OnOccurred(new FeatureProviderEventArgs(e));
            }
            catch (Exception ex)
            {
                // An invalid filter pattern makes Regex.IsMatch throw. That exception, and any
                // failure while raising the event, is logged and the message is dropped.
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration fullConfiguration)
            {
                Logger.Log(LogLevels.Error, "Could not save configuration of EventDataReceived (invalid configuration type).", LogDestination.File);
                return;
            }

            // Removes the first entry with this Id and appends the new one, so a saved entry moves
            // to the end of the list.
            var existingConfiguration = fullConfiguration.DataReceivedConfigurations.FirstOrDefault(c => c.Id == Id);
            if (existingConfiguration != null)
            {
                fullConfiguration.DataReceivedConfigurations.Remove(existingConfiguration);
            }

            // If the view was never opened there is no view model, and the current configuration
            // is saved as it is.
            var updatedConfiguration = _configurationViewModel?.Save() ?? _configuration;
            // Id and Name are taken from the event, because the view model's Save leaves them
            // unset.
            updatedConfiguration.Id = Id;
            updatedConfiguration.Name = Name;
            fullConfiguration.DataReceivedConfigurations.Add(updatedConfiguration);
            _configuration = updatedConfiguration;
        }

        public override void Update(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration fullConfiguration)
            {
                Logger.Log(LogLevels.Error, "Could not update configuration of EventDataReceived (invalid configuration type).", LogDestination.File);
                return;
            }

            var updatedConfiguration = fullConfiguration.DataReceivedConfigurations.FirstOrDefault(c => c.Id == Id);
            // When no entry has this Id, the current configuration stays in use.
            if (updatedConfiguration == null) return;

            _configuration = updatedConfiguration;
            _configurationViewModel?.Update(_configuration);
        }
    }
}
