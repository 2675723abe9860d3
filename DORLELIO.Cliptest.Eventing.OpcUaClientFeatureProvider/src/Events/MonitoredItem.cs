/*
 * Holds an item name and its value as two strings, both marked with SettingAttribute so the
 * SettingsBase mechanism handles them.
 */
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Events
{
    public class MonitoredItem : SettingsBase
    {
        #region Public Properties

        #region "main"

        [SettingAttribute()]
        public string Item { get; set; }

        [SettingAttribute()]
        public string Value { get; set; }
        #endregion "main"

        #endregion Public Properties

    }
}
