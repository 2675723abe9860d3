/*
 * Persisted settings of one handle-scan action: Id and Name tie it to its action, and Workplace is
 * passed along with each handled scan.
 */
using System;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class HandleScanConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }
        [Setting]
        public string Name { get; set; }
        [Setting]
        public string Workplace { get; set; }
    }
}
