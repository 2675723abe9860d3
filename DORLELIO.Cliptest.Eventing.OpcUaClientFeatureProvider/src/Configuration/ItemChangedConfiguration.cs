using System;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    /// <summary>
    /// This object encapsulates a item change configuration. This configuration
    /// contains all the information to monitor an OPC UA item and trigger a
    /// feature event whenever this OPC UA item changes.
    /// </summary>
    public class ItemChangedConfiguration : SettingsBase, ICapabilityConfiguration
    {
        /// <summary>
        /// The globally unique id of this setting
        /// </summary>
        [Setting]
        public Guid Id { get; set; }

        /// <summary>
        /// Get/set the name of the item change
        /// </summary>
        [Setting("", false, null, null, false)]
        public string Name { get; set; }

        /// <summary>
        /// Get/set the item to monitor for changes
        /// </summary>
        [Setting("", false, null, null, false)]
        public string Item { get; set; }

        /// <summary>
        /// Get/set the value to set with the feature
        /// </summary>
        [Setting("", false, null, null, false)]
        public string Value { get; set; }
    }
}
