/*
 * Holds the Id, Name and Workplace settings of a start-empty-test capability;
 * StartEmptyTestConfigurationViewModel edits and saves only Workplace.
 */
using System;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class StartEmptyTestConfiguration :
        SettingsBase, ICapabilityConfiguration
    {
        [SettingAttribute]
        public Guid Id { get; set; }

        [SettingAttribute("")]
        public string Name { get; set; }

        [SettingAttribute("")]
        public string Workplace { get; set; }
    }
}
