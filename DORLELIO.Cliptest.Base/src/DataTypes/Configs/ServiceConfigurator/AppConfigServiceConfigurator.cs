using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.ServiceConfigurator
{
    [Serializable]
    public class AppConfigServiceConfigurator : AppConfigBase
    { 
        [Setting("localhost")]
        public string Host { get; set; }
        [Setting(45181)]
        public int Port { get; set; }
        [Setting(true)]
        public bool EnableServiceNotification { get; set; }
        [Setting(false)]
        public bool EnableAuthorization { get; set; }
        [Setting("0", true)]
        public string Password { get; set; }
        [Setting(false)]
        public bool ExpertView { get; set; }

        public AppConfigServiceConfigurator()
        {
        }

        public static AppConfigServiceConfigurator Load()
        {
            return Load<AppConfigServiceConfigurator>(Path.Combine(ConstantsInternal.APP_CONFIG_PATH, ConstantsInternal.INTERNAL_CONFIG_FOLDER, ConstantsInternal.SERVICE_CONFIGURATOR_XML), des =>
            {
                XElement element;
                Version? ver = null;
                if (des.Elements().FirstOrDefault(des => des.Name == ConstantsInternal.RELATIVE_APP_DIRECTORY) is not XElement xElement || !Version.TryParse(xElement.Value, out ver))
                    ver = new Version(0, 0, 0, 0);
                var cur = typeof(AppConfigServiceConfigurator).Assembly.GetName().Version;
                if (ver == cur)
                    return des;
                if (!(ver < new Version(23, 1, 1, 0)))
                    return des;
                // Only a port that parses as an integer below 1 is rewritten. For example, a
                // stored 0 is replaced with the default port, while a non-numeric value is left as
                // it is.
                if ((element = des.Elements().FirstOrDefault(des => des.Name == ConstantsInternal.PORT)) != null && int.TryParse(element.Value, out int j) && j < 1)
                {
                    var fresh = SettingsBase.GetDefaults<AppConfigServiceConfigurator>(out var ex);
                    if (ex != null)
                        Logger.Log(LogLevels.Fatal, ex, LogDestination.Default);
                    // If no defaults can be built, the error is logged as fatal and the invalid
                    // port stays in the element.
                    if (fresh != null)
                        element.Value = $"{fresh.Port}";
                }
                return des;
            });
        }

        public void Save()
        {
            try
            {
                string path = Path.Combine(ConstantsInternal.APP_CONFIG_PATH, ConstantsInternal.INTERNAL_CONFIG_FOLDER, ConstantsInternal.SERVICE_CONFIGURATOR_XML);
                // Write reports its own errors through result.Exception. The catch block handles
                // exceptions that escape it.
                var result = SettingsBase.Write(this, path);
                if (result.Exception is not null)
                    Logger.Log(LogLevels.Error, result.Exception, LogDestination.Default);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Default);
            }
        }
    }
}
