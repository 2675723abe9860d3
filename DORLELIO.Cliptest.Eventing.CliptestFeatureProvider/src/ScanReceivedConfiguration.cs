/*
 * Settings object with an Id, a Name, a workplace, a login user, a regular-expression Pattern and
 * a ScannerMessageType. Each property carries a Setting attribute: the strings declare an
 * empty-string DefaultValue, MessageType declares COMMENT_DELETE, and Id declares none.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ScanReceivedConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting(DefaultValue: "")]
        public string Name { get; set; }

        [Setting(DefaultValue: "")]
        public string Workplace { get; set; }

        [Setting(DefaultValue: "")]
        public string LoginUser { get; set; }

        /// <summary>
        /// RegEx Pattern
        /// </summary>
        [Setting(DefaultValue: "")]
        public string Pattern { get; set; }

        [Setting(DefaultValue: ScannerMessageType.COMMENT_DELETE)]
        public ScannerMessageType MessageType { get; set; }
    }
}
