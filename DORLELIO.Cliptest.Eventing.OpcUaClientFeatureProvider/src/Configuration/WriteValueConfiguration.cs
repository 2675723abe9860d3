using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.Linq;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    /// <summary>
    /// Configuration for writing a value to an item.
    /// The Setting attribute on the properties allows an instance of this class to be serialized/deserialized when written/loaded to/from a file.
    /// </summary>
    public class WriteValueConfiguration : SettingsBase, ICapabilityConfiguration
    {
        #region Public Properties

        #region "main"

        /// <summary>
        /// Id and Name are persisted, but the view model's Save does not fill them.
        /// </summary>
        [SettingAttribute]

        public Guid Id { get; set; }

        [SettingAttribute]

        public string Name { get; set; }

        [SettingAttribute]
        public string Item { get; set; }

        /// <summary>
        /// The value to write is kept as a string, the same as Item.
        /// </summary>
        [SettingAttribute]
        public string Value { get; set; }

        #endregion "main"

        #endregion Public Properties

    }
}
