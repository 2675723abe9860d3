/*
 * Holds the settings for a master data import capability: an identity and name, a source folder,
 * five flags choosing which kinds of data to import, and a backup file count.
 */
using System;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class ImportMasterDataConfiguration
        : SettingsBase
    , ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting]
        public string Name { get; set; }

        [Setting("C:/Temp")]
        public string MasterdataFolder { get; set; }

        /// <summary>
        /// All five import flags carry false in their Setting attribute.
        /// </summary>
        [Setting(false)]
        public bool ImportVariants { get; set; }

        [Setting(false)]
        public bool ImportCliplist { get; set; }

        [Setting(false)]
        public bool ImportPinStatus { get; set; }

        [Setting(false)]
        public bool ImportCoordinates { get; set; }

        [Setting(false)]
        public bool ImportModules { get ; set ; }

        /// <summary>
        /// The backup count carries 0 in its Setting attribute.
        /// </summary>
        [Setting(0)]
        public int NumberBackupFiles { get; set; }

    }
}
