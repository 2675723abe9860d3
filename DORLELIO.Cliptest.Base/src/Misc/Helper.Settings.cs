using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        /// <summary>
        /// Writes the settings to the path; a failure is logged.
        /// </summary>
        public static bool SaveSettings<T>(T settings, string path) where T : SettingsBase
        {
            // Returns true only when Write reports no exception. A failure is logged but not
            // rethrown.
            var result = SettingsBase.Write(settings, path);
            if (result.Exception != null)
            {
                Logger.Log(LogLevels.Error, $"Settings {path} could not be written", result.Exception, LogDestination.Default);
            }
            return result.Exception == null;
        }
    }
}
