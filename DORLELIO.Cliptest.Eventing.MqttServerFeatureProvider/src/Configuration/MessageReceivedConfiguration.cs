/*
 * Holds the stored settings of a message-received capability: an Id, a Name and the Topic, Data
 * and Client strings, each marked with the Setting attribute so that SettingsBase can produce
 * defaults for it.
 */
using DORLELIO.Library.Settings;
using System;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration
{
    public class MessageReceivedConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting("", false, null, null, false)]
        public string Name { get; set; }

        /// <summary>
        /// The view model copies only Topic, Data and Client, so Id and Name are left at their
        /// defaults in a saved object.
        /// </summary>
        [Setting("", false, null, null, false)]
        public string Topic { get; set; }

        [Setting("", false, null, null, false)]
        public string Data { get; set; }

        [Setting("", false, null, null, false)]
        public string Client { get; set; }
    }

}
