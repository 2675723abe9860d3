/*
 * Exported through MEF as an IWebComponent, this class describes the web user interface of the
 * MQTT server feature provider: its Id is that provider's identifier and its Name puts "Web UI for
 * " in front of the provider's name. Dispose does nothing.
 */
using System;
using Microsoft.AspNetCore.Components;
using MQTTnet.Server;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider;
using DORLELIO.Cliptest.Interfaces;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Web
{
    [System.ComponentModel.Composition.Export(typeof(IWebComponent))]
    public class Components : IWebComponent, IDisposable
    {
        #region INTERFACES METHODS
        public Guid Id
        {
            get
            {
                return Eventing.FeatureProviderIdentifiers.MqttServer;
            }
        }

        public string Name
        {
            get
            {
                return "Web UI for " + MqttServerFeatureProvider.FeatureProviderName;
            }
        }

        /// <summary>
        /// Returns the Status component's type rather than an instance, so creating the component
        /// is left to the caller.
        /// </summary>
        public Type Status
        {
            get
            {
                return typeof(Status);
            }
        }

        #endregion

        #region IDispossable INTERFACE METHODS
        public void Dispose()
        {

        }
        #endregion

    }
}
