/*
 * Holds the Id and Name common to these capability configurations plus the settings of a
 * show-message action: the message text, a Workplace string and a flag marking it as an error.
 */
using System;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ShowMessageConfiguration :
        SettingsBase, ICapabilityConfiguration
    {
        [SettingAttribute]
        public Guid Id { get; set; }

        [SettingAttribute("")]
        public string Name { get; set; }

        [SettingAttribute("")]
        public string Message { get; set; }

        [SettingAttribute("")]
        public string Workplace { get; set; }

        [SettingAttribute(false)]
        public bool IsErrorMessage { get; set; }
    }
}
