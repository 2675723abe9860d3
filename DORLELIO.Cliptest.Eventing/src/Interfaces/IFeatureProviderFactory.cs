/*
 * Factory contract that describes one feature provider type by Id, Name and Description, and
 * creates a FeatureProviderBase for a given instance Id and name.
 */
using System;

namespace DORLELIO.Cliptest.Eventing.Interfaces
{
    public interface IFeatureProviderFactory
    {
        Guid FeatureProviderId { get; }
        string Name { get; }
        string Description { get; }
        FeatureProviderBase CreateInstance(Guid instanceId, string instanceName);
    }
}
