using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Web
{
    /// <summary>
    /// Paths and UI timings of the web pages.
    /// </summary>
    public static class Constants
    {
        /// <summary>Configuration folder of the service (holds the login storage file).</summary>
        public static string ConfigurationFolder => Path.Combine(SettingsBase.DefaultFolder, Base.DataTypes.Constants.ProgrammDataCompanyFolder,
            Base.DataTypes.Constants.ProgrammDataProductFolder, Base.DataTypes.Constants.AppConfigServiceFolder, Base.DataTypes.Constants.AppConfigServiceConfigurationFolder);

        public const int UiMessageInfoDuration = 5;
        public const int UiMessageErrorDuration = 10;
    }
}
