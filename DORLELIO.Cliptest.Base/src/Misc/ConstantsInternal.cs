/*
 * Where the internal configuration files live, and the names used for them.
 */
using System;
using System.IO;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Base.Misc
{
    /// <summary>
    /// Places of the internal configuration files.
    /// </summary>
    public static class ConstantsInternal
    {
        /// <summary>
        /// Built once, on first use of the class: the common application data folder
        /// (C:\ProgramData on Windows) plus the company and product folder names from Constants.
        /// </summary>
        public static readonly string APP_CONFIG_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder);
        public const string INTERNAL_CONFIG_FOLDER = Constants.AppConfigServiceConfiguratorFolder;
        public const string SERVICE_CONFIGURATOR_XML = Constants.AppConfigServiceConfiguratorFilename;
        public const string RELATIVE_APP_DIRECTORY = "Version";
        public const string PORT = "Port";
    }
}
