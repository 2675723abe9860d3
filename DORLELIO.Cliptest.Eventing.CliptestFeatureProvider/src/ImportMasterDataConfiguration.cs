using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Persisted settings for importing master data. Every import flag defaults to false, so a
    /// fresh configuration imports nothing until a flag is enabled.
    /// </summary>
    public class ImportMasterDataConfiguration : SettingsBase, ICapabilityConfiguration
    {
        #region Properties

        /// <summary>
        /// Id of this configuration
        /// </summary>
        [Setting]
        public Guid Id { get; set; }

        /// <summary>
        /// Name of this configuration
        /// </summary>
        [Setting("")]
        public string Name { get; set; }

        /// <summary>
        /// Path to folder with Masterdata
        /// </summary>
        [Setting("C:/Temp")]
        public string MasterdataFolder { get; set; }
        /// <summary>
        /// Whether the module will import variants XML data
        /// </summary>
        [Setting(false)]
        public bool ImportVariants { get; set; }
        /// <summary>
        /// Whether the module will import cliplist XML data
        /// </summary>
        [Setting(false)]
        public bool ImportCliplist { get; set; }
        /// <summary>
        /// Whether the module will import pin status XML data
        /// </summary>
        [Setting(false)]
        public bool ImportPinStatus { get; set; }
        /// <summary>
        /// Whether the module will import coordinates XML data
        /// </summary>
        [Setting(false)]
        public bool ImportCoordinates { get; set; }
        /// <summary>
        /// Whether the module will import modules XML data
        /// </summary>
        [Setting(false)]
        public bool ImportModules { get; set; }
        /// <summary>
        /// Number of backup files to be kept.
        /// </summary>
        [Setting(0)]
        public int NumberBackupFiles { get; set; }

        #endregion //Properties
    }
}
