/*
 * Holds the service's own settings and reads and writes them as one settings file. The file's path
 * is built from the shared settings folder plus fixed folder and file names. Load reads it through
 * the base class's generic loader, and Save writes the current instance back.
 */
using System;
using System.IO;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    /// <summary>
    /// Settings of the Cliptest service, in ProgramData's service folder.
    /// </summary>
    [Serializable]
    public partial class AppConfigService : AppConfigBase
    {
        /// <summary>
        /// Built again on every read, so a change to SettingsBase.DefaultFolder is seen by later
        /// Load and Save calls.
        /// </summary>
        public static string FilePath => Path.Combine(SettingsBase.DefaultFolder, Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder, Constants.AppConfigServiceFolder, Constants.AppConfigServiceFilename);

        [Setting(50181)]
        public int WcfTcpPort { get; set; }

        [Setting]
        public LogDebugSettings LogDebug { get; set; }

        public static AppConfigService Load() => Load<AppConfigService>(FilePath);

        public void Save()
        {
            // Save returns nothing, so an exception reported in the write result reaches only the
            // error log and the caller cannot tell the write failed.
            var result = SettingsBase.Write(this, FilePath);
            if (result.Exception is not null)
                Logger.Log(LogLevels.Error, result.Exception, LogDestination.Default);
        }
    }
}
