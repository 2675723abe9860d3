/*
 * Holds the settings of one send-message action: an id, a name, the topic, the target client and
 * the payload text. Each property is marked as a setting so the settings library can read and
 * write it.
 */
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration
{
    public class SendMessageConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting]
        public string Name { get; set; }

        [Setting]
        public string Topic { get; set; }

        [Setting]
        public string Client { get; set; }

        [Setting]
        public string Data { get; set; }
    }
}
