/*
 * Carries the target client, topic and payload of one outgoing message from a send action to the
 * provider, which passes them on to the broker.
 */
using System;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider
{
    public class TopicPayloadEventArgs : EventArgs
    {
        public string Client { get; set; }

        public string Topic { get; set; }

        public string Payload { get; set; }

        public TopicPayloadEventArgs(string client, string topic, string payload)
        {
            Client = client;
            Topic = topic;
            Payload = payload;
        }
    }
}
