/*
 * Holds Id, Name and three string settings, Workplace, Variant and Board, for a start-clip-test
 * capability; each string setting is declared with an empty-string attribute argument.
 */
using System;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class StartClipTestConfiguration :
        SettingsBase, ICapabilityConfiguration
    {
        [SettingAttribute]
        public Guid Id { get; set; }

        [SettingAttribute("")]
        public string Name { get; set; }

        [SettingAttribute("")]
        public string Workplace { get; set; }

        [SettingAttribute("")]
        public string Variant { get; set; }

        [SettingAttribute("")]
        public string Board { get; set; }
    }
}
