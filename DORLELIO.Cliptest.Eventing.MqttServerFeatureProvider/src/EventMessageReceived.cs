/*
 * An MQTT server event that checks each message handed to MessageReceived against the configured
 * topic, client and payload. For every match it raises itself with an XML description of the
 * message. Its configuration is handled like the send action's: the view is created lazily,
 * SaveSettings replaces the entry by Id, and Update takes the entry with this Id from a provider
 * configuration.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider
{
    /// <summary>
    /// Raised for a published message whose topic, client and data match the configured ones (empty matches any).
    /// </summary>
    public class EventMessageReceived : EventBase
    {
        private const string DefaultName = "Message Received";
        private MessageReceivedConfiguration _configuration;
        private MessageReceivedConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Raised when a client published a message";
        public override EventActionTypes EventDataType => EventActionTypes.Text;

        public override object ConfigurationControl
        {
            get
            {
                if (_configurationControl != null) return _configurationControl;
                _configurationViewModel = new MessageReceivedConfigurationViewModel(_configuration);
                _configurationControl = new MessageReceivedConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        public EventMessageReceived(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new MessageReceivedConfiguration(), Guid.Empty, DefaultName) { }

        public EventMessageReceived(Guid instanceId, string instanceName, string providerName, MessageReceivedConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public void MessageReceived(string client, string topic, string payload)
        {
            // Each filter applies only when it is non-empty and needs exact, case-sensitive
            // equality, with no MQTT wildcards. With Topic "cell/1" and empty Client and Data, a
            // message on "cell/1" from any client with any payload passes, while one on "cell/2"
            // is dropped.
            if ((!string.IsNullOrEmpty(_configuration.Topic) && _configuration.Topic != topic)
                || (!string.IsNullOrEmpty(_configuration.Client) && _configuration.Client != client)
                || (!string.IsNullOrEmpty(_configuration.Data) && _configuration.Data != payload))
                return;

            // The event data takes the form MqttMessage with child elements Client, Topic and
            // Payload, in that order.
            OnOccurred(new FeatureProviderEventArgs(new XElement("MqttMessage",
                new XElement("Client", client), new XElement("Topic", topic), new XElement("Payload", payload))));
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration providerConfiguration) return;
            // Removing by Id and then appending replaces this event's entry and moves it to the
            // end of the list. Without an opened view, the current configuration is stored.
            providerConfiguration.MessageReceivedConfigurations.RemoveAll(c => c.Id == Id);
            var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            providerConfiguration.MessageReceivedConfigurations.Add(newConfiguration);
            _configuration = newConfiguration;
        }

        public override void Update(SettingsBase configuration)
        {
            // When no entry has this Id, or the settings are of another type, the current
            // configuration and view model stay as they are.
            var newConfiguration = (configuration as ProviderConfiguration)?.MessageReceivedConfigurations.FirstOrDefault(c => c.Id == Id);
            if (newConfiguration == null) return;
            _configuration = newConfiguration;
            _configurationViewModel?.Update(_configuration);
        }
    }
}
