/*
 * Exposes the OPC UA client provider through MEF as an IFeatureProviderFactory. It reports the
 * provider's static id, name and description, and builds a new provider for each instance id and
 * name.
 */
using System;
using System.ComponentModel.Composition;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider
{
    [Export(typeof(IFeatureProviderFactory))]
    public class OpcUaClientFeatureProviderFactory : IFeatureProviderFactory
    {
        public Guid FeatureProviderId => OpcUaClientFeatureProvider.FeatureProviderGuid;
        public string Name => OpcUaClientFeatureProvider.FeatureProviderName;
        public string Description => OpcUaClientFeatureProvider.FeatureProviderDescription;

        public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName)
        {
            return new OpcUaClientFeatureProvider(instanceId, instanceName);
        }
    }
}
