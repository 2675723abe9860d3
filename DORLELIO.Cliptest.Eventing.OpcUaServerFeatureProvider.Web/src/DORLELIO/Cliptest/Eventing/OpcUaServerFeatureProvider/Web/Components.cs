/*
 * Exports, via MEF as an IWebComponent, a web UI component linked to the OPC UA server feature
 * provider through its shared identifier and provider-derived name.
 */
using DORLELIO.Cliptest.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Reflection.PortableExecutable;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Web
{
        [Export(typeof(IWebComponent))]
        public class Components : IWebComponent
        {
                public Guid Id => FeatureProviderIdentifiers.OpcUaServer;

                public string Name => "Web UI for " + OpcUaServerFeatureProvider.FeatureProviderName;

                public Type Status => typeof(Status);

                /// <summary>
                /// Holds no resources, so disposing does nothing.
                /// </summary>
                public void Dispose()
                {
                }
        }
}
