/*
 * Settings for starting an empty test, with the same SettingsBase and ICapabilityConfiguration
 * shape as the clip-test settings but no variant.
 */
using System;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
	public class StartEmptyTestConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting]
        public string Name { get; set; }

        [Setting("", false, null, null, false)]
        public string Workplace { get; set; }
    }
}
