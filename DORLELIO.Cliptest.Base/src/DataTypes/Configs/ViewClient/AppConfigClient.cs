using System;
using System.IO;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.ViewClient
{
    /// <summary>
    /// Local settings of a ViewClient (per client id); only the members the web's layout views read so far.
    /// </summary>
    [Serializable]
    public partial class AppConfigClient : AppConfigBase
    {
        [Setting(false, false)]
        public bool UseDebugMode { get; set; }

        public static AppConfigClient Load(string clientId) =>
            Load<AppConfigClient>(Path.Combine(Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder,
                Constants.AppConfigViewClientFolder, clientId ?? string.Empty, Constants.AppConfigViewClientFilename));
    }
}
