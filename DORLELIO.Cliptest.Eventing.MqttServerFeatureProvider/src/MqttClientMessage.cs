using System;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider
{
    /// <summary>
    /// A received or sent MQTT message, as listed on the web status page.
    /// </summary>
    public class MqttClientMessage
    {
        public string ClientId { get; set; }
        public string Topic { get; set; }
        public string Payload { get; set; }
        public DateTime Timestamp { get; set; }

        public MqttClientMessage(string clientId, string topic, string payload, DateTime timestamp)
        {
            ClientId = clientId;
            Topic = topic;
            Payload = payload;
            Timestamp = timestamp;
        }
    }
}
