/*
 * Defines an action that writes its configured text through a send delegate and keeps its
 * SendDataConfiguration in the provider's SendDataConfigurations list.
 * SerialPortFeatureProvider.Attach assigns the internal delegates Send, TestSend and
 * CurrentComPort after construction. ConfigurationControl passes TestSend and CurrentComPort to
 * the view model when first built, and Execute calls Send. Saving and updating replace the
 * configuration by Id.
 */
using System;
using System.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Actions
{
    /// <summary>
    /// Writes the configured data, followed by the message terminator, to the provider's COM port.
    /// </summary>
    public sealed class ActionSendData : ActionBase
    {
        private const string DefaultName = "Send Data";
        private SendDataConfiguration _configuration;
        private SendDataConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        /// <summary>
        /// Null until assigned; Execute then sends nothing, because the call is null-conditional.
        /// </summary>
        internal Action<string> Send;
        internal Func<string, RS232SettingsBase, SendDataTestResult> TestSend;
        /// <summary>
        /// Called when the view model asks for port settings, so it returns the settings current at
        /// that moment.
        /// </summary>
        internal Func<RS232SettingsBase> CurrentComPort;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Sends data on the serial port.";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override object ConfigurationControl
        {
            get
            {
                if (_configurationControl != null) return _configurationControl;
                // The delegates are read now and handed on, so they must be assigned before the
                // control is first requested.
                _configurationViewModel = new SendDataConfigurationViewModel(_configuration, TestSend, CurrentComPort);
                _configurationControl = new SendDataConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        public ActionSendData(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new SendDataConfiguration(), Guid.Empty, DefaultName) { }

        /// <summary>
        /// A null, empty or whitespace name falls back to "Send Data".
        /// </summary>
        public ActionSendData(Guid instanceId, string instanceName, string providerName, SendDataConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, string.IsNullOrWhiteSpace(name) ? DefaultName : name)
        {
            _configuration = configuration;
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            try
            {
                Send?.Invoke(_configuration.Data);
            }
            catch (Exception ex)
            {
                // A failing send is only logged to file, and the action still returns its result,
                // so the caller sees no failure.
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration fullConfiguration)
                return;
            fullConfiguration.SendDataConfigurations.RemoveAll(c => c.Id == Id);
            // Uses the edited copy only if the control was ever built; otherwise the held
            // configuration is saved as is.
            var updatedConfiguration = _configurationViewModel?.Save() ?? _configuration;
            updatedConfiguration.Id = Id;
            updatedConfiguration.Name = Name;
            fullConfiguration.SendDataConfigurations.Add(updatedConfiguration);
            _configuration = updatedConfiguration;
        }

        public override void Update(SettingsBase configuration)
        {
            // Takes the entry with this action's Id; with no match the current configuration is
            // kept.
            var updatedConfiguration = (configuration as ProviderConfiguration)?.SendDataConfigurations.FirstOrDefault(c => c.Id == Id);
            if (updatedConfiguration == null) return;
            _configuration = updatedConfiguration;
            _configurationViewModel?.Update(_configuration);
        }
    }
}
