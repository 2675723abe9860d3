/*
 * Exports a factory through MEF. It describes the serial provider by the provider's static id,
 * name and description, and creates a new provider instance on each CreateInstance call.
 */
using System;
using System.ComponentModel.Composition;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Events;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider
{
    [Export(typeof(IFeatureProviderFactory))]
    public class SerialPortFeatureProviderFactory : IFeatureProviderFactory
    {
        /// <summary>
        /// The class name is qualified with Events because the plain name would resolve to the
        /// enclosing namespace of the same name.
        /// </summary>
        public Guid FeatureProviderId => Events.SerialPortFeatureProvider.FeatureProviderGuid;
        public string Name => Events.SerialPortFeatureProvider.FeatureProviderName;
        public string Description => Events.SerialPortFeatureProvider.FeatureProviderDescription;
        public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName) => new Events.SerialPortFeatureProvider(instanceId, instanceName);
    }
}
