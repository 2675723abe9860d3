/*
 * Settings object holding an integer Led value and a ClipTestState, both marked with
 * SettingAttribute so the settings framework reads and writes them.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.Events.TestChangedConfiguration {
    public class TestChangedClipStatusFilterConfiguration:SettingsBase {
        [SettingAttribute]
        public int Led { get; set; }

        [SettingAttribute]
        public ClipTestState State { get; set; }

        public TestChangedClipStatusFilterConfiguration() { }
    }
}
