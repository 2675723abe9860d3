using DORLELIO.Cliptest.Service.Backend.Base;

namespace DORLELIO.Cliptest.Service.Backend.Demo
{
    /// <summary>
    /// Adds nothing to the base settings; marked serializable so it can be written and read by the
    /// settings helpers.
    /// </summary>
    [System.Serializable]
    public class Settings : BackendSettingsBase
    {
        /// <summary>
        ///     Creates a new instance of Settings
        /// </summary>
        public Settings()
        {
        }

        /// <summary>
        ///     Get the default settings for Settings
        /// </summary>
        public static Settings GetDefaults()
        {
            // The defaults are just a new instance, whatever the base class initialises.
            return new Settings();
        }
    }
}
