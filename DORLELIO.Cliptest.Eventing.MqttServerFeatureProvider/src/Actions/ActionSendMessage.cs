/*
 * An MQTT server action: when executed, it raises SendMessage with the configured client, topic
 * and data, and the subscriber does the actual sending. Its configuration lives in one field.
 * SaveSettings and Update replace that field, and the view model is created together with the view
 * on first access. The configuration is stored in the provider configuration's list under the
 * action's Id.
 */
using System;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Actions
{
    /// <summary>
    /// Sends the configured data on the configured topic, to one client or (no client) to all subscribers.
    /// </summary>
    public class ActionSendMessage : ActionBase
    {
        private const string DefaultName = "Send Message";
        private SendMessageConfiguration _configuration;
        private SendMessageConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public event EventHandler<TopicPayloadEventArgs> SendMessage;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Sends a Mqtt message";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override object ConfigurationControl
        {
            get
            {
                // The view model exists only after the control has been requested, so a
                // SaveSettings call before that stores the unchanged configuration.
                if (_configurationControl != null) return _configurationControl;
                _configurationViewModel = new SendMessageConfigurationViewModel(_configuration);
                _configurationControl = new SendMessageConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        /// <summary>
        /// This constructor uses a new default configuration, Guid.Empty as the Id and the default
        /// name.
        /// </summary>
        public ActionSendMessage(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new SendMessageConfiguration(), Guid.Empty, DefaultName) { }

        public ActionSendMessage(Guid instanceId, string instanceName, string providerName, SendMessageConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // The event args are ignored, so the message comes only from the configuration. With
            // no subscriber, nothing is sent, but a result is still returned.
            SendMessage?.Invoke(this, new TopicPayloadEventArgs(_configuration.Client, _configuration.Topic, _configuration.Data));
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration providerConfiguration) return;
            // Removing by Id and then appending replaces this action's entry and moves it to the
            // end of the list.
            providerConfiguration.SendMessageConfigurations.RemoveAll(c => c.Id == Id);
            var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            providerConfiguration.SendMessageConfigurations.Add(newConfiguration);
            _configuration = newConfiguration;
        }

        public override void Update(SettingsBase configuration)
        {
            // When the configuration is not a ProviderConfiguration or has no entry with this Id,
            // the current configuration stays. The view model is refreshed only if the view was
            // created.
            var newConfiguration = (configuration as ProviderConfiguration)?.SendMessageConfigurations.FirstOrDefault(c => c.Id == Id);
            if (newConfiguration == null) return;
            _configuration = newConfiguration;
            _configurationViewModel?.Update(_configuration);
        }
    }
}
