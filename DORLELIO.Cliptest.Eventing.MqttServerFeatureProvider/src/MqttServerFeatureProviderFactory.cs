/*
 * Registers with MEF as an IFeatureProviderFactory so the host can discover the MQTT server
 * provider. It reports the provider's static id, name and description and creates a new provider
 * for each requested instance id and name.
 */
using DORLELIO.Cliptest.Eventing.Interfaces;
using System;
using System.ComponentModel.Composition;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider
{
    [Export(typeof(IFeatureProviderFactory))]
    public class MqttServerFeatureProviderFactory : IFeatureProviderFactory
    {
        public Guid FeatureProviderId => MqttServerFeatureProvider.FeatureProviderGuid;
        public string Name => MqttServerFeatureProvider.FeatureProviderName;
        public string Description => MqttServerFeatureProvider.FeatureProviderDescription;

        public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName)
        {
            return new MqttServerFeatureProvider(instanceId, instanceName);
        }
    }
}
