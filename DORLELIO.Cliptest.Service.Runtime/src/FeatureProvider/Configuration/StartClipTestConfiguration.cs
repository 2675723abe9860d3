/*
 * Settings for starting a clip test, built on SettingsBase as an ICapabilityConfiguration; every
 * property is marked as a setting.
 */
using System;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class StartClipTestConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting]
        public string Name { get; set; }

        /// <summary>
        /// Explicit attribute arguments here, unlike Id and Name.
        /// </summary>
        [Setting("", false, null, null, false)]
        public string Workplace { get; set; }

        [Setting("", false, null, null, false)]
        public string Variant { get; set; }
    }
}
