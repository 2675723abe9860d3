/*
 * Holds the standalone interface's settings, each property tagged with a value through
 * SettingAttribute, and builds a default instance through the base class's generic GetDefaults,
 * logging any failure it reports.
 */
using System;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.Standalone
{
    [Serializable]
    public class Settings : SettingsBase
    {
        [SettingAttribute("C:/Temp")]
        public string? Path { get; set; }
        [SettingAttribute(false)]
        public bool LogTestErrorsToCsv { get; set; }
        public Settings() { }
        /// <summary>
        /// Hides the base GetDefaults so callers get this Settings type.
        /// </summary>
        public static new Settings GetDefaults()
        {
            var settings = GetDefaults<Settings>(out var exception);
            // The error is only logged, and the result from the base helper is still returned.
            if (exception is not null) { Logger.Log(Base.DataTypes.Enums.LogLevels.Error, exception, Base.DataTypes.Enums.LogDestination.ConsoleAndFile); }
            return settings;
        }
    }
}
