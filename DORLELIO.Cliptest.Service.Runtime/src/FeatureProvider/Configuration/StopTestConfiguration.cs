/*
 * Settings for stopping a test, shaped like the start settings with an identifier, name and
 * workplace, all marked as settings.
 */
using System;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
	public class StopTestConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting]
        public string Name { get; set; }

        [Setting("", false, null, null, false)]
        public string Workplace { get; set; }
    }
}
