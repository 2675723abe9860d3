/*
 * Exported through MEF as an IFeatureProviderFactory, this factory reports a fixed id, name and
 * description and builds CliptestFeatureProvider instances on request.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.ComponentModel.Composition;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider
{
    [Export(typeof(IFeatureProviderFactory))]
    public class CliptestFeatureProviderFactory : IFeatureProviderFactory
    {
        /// <summary>
        /// The id comes from CliptestFeatureProvider, so the factory and its provider share one
        /// Guid.
        /// </summary>
        public Guid FeatureProviderId { get { return CliptestFeatureProvider.FeatureProviderGuid; } }

        public string Name { get => "DORLELIO Cliptest"; }

        public string Description { get => "Provides ENSOR Image details"; }

        public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName)
        {
            // Each call builds a new provider from the given id and name.
            return new CliptestFeatureProvider(instanceId, instanceName);
        }
    }
}
