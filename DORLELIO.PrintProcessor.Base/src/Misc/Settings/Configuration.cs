/*
 * Holds the service settings as static properties. They start from built-in defaults and are
 * overwritten from a JSON file beside the program when the class is first used. Apply uses
 * reflection to copy every public property of a ConfigModel onto the property of the same name
 * here. The static constructor calls Apply on load, and FromJson calls it before writing the file
 * back through ToJson and raising RequestRestartEvent. Errors on both paths are logged through
 * Logger, not thrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using Newtonsoft.Json;

namespace DORLELIO.PrintProcessor.Base.Misc.Settings
{
    /// <summary>
    /// Settings of the print processor service, kept as the JSON of a ConfigModel in
    /// DORLELIO.PrintProcessor.Service.json beside the program; the defaults apply to what the file does not set.
    /// </summary>
    public static class Configuration
    {
        public static readonly string ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DORLELIO.PrintProcessor.Service.json");

        /// <summary>Raised (on a worker thread) after FromJson has taken new settings, so the service restarts with them.</summary>
        public static event EventHandler RequestRestartEvent;

        /// <summary>
        /// The property initializers below run before this body, so values from the file override
        /// the defaults. Keys the file lacks take the values ConfigModel itself starts with,
        /// because Apply copies every property of the model.
        /// </summary>
        static Configuration()
        {
            try
            {
                if (File.Exists(ConfigurationFile))
                {
                    var settings = new ConfigModel();
                    // PopulateObject sets only the members present in the JSON onto the fresh
                    // model.
                    JsonConvert.PopulateObject(File.ReadAllText(ConfigurationFile), settings);
                    Apply(settings);
                }
            }
            catch (Exception e)
            {
                // A missing file skips loading; an unreadable or malformed one is logged here.
                // Apply sets properties one at a time, so any set before a failure keep their new
                // values.
                Logger.Log(LogLevels.Error, $"Configuration [{ConfigurationFile}] could not be read.", e);
            }
        }

        public static string DbConnectionString { get; set; } = "Data Source=127.0.0.1;Initial Catalog=DORLELIO_PrintProcessor;Integrated Security=True;Connect Timeout=5";
        public static int PrintJobSkipOlderThanXMin { get; set; } = 60;
        public static int PrintJobCancelAfterXSeconds { get; set; } = 30;
        public static SearchOption PrintJobReportContentMode { get; set; } = SearchOption.TopDirectoryOnly;
        public static string PrintProcessorName { get; set; } = Environment.MachineName;
        public static LogLevels NLogLogPriority { get; set; } = LogLevels.Info;
        public static string NLogLogPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        public static bool SaveDocumentsToDatabase { get; set; }
        public static bool SaveDocumentsToDiskAsPdf { get; set; }
        public static bool SaveDocumentsToDiskAsHtml { get; set; }
        public static bool SaveDocumentsToDiskAsJpg { get; set; }
        public static bool SaveDocumentsToDiskAsTxt { get; set; }
        public static string SaveDocumentsToDiskPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents");
        public static bool SaveDocumentsToDiskIntoSubfolderPerLabel { get; set; }
        public static bool PrintProcessorPrintWithoutPrinter { get; set; }
        public static bool PrintProcessorStandaloneMode { get; set; }
        public static int PrintProcessorPollCycleInSec { get; set; } = 5;
        public static bool PrintProcessorIndividualTempPathActive { get; set; }
        public static string PrintProcessorIndividualTempPath { get; set; }
        public static bool PrintProcessorIndividualTemplatePathActive { get; set; }
        public static string PrintProcessorIndividualTemplatePath { get; set; }
        public static int PrintProcessorTempPathCleanUpDays { get; set; } = 1;
        public static bool ReportContentRegardlessToPrintResult { get; set; }
        public static bool RfidGenerateFromFile { get; set; }
        public static string LicenseData { get; set; } = "";
        public static string CertificatePath { get; set; } = "";
        public static string CertificatePassword { get; set; } = "";
        public static bool WebInterfaceHttp { get; set; } = true;
        public static bool WebInterfaceHttps { get; set; }
        public static int WebInterfaceHttpPort { get; set; } = 5080;
        public static int WebInterfaceHttpsPort { get; set; } = 5443;
        public static bool WcfHost { get; set; } = true;
        public static int WcfHostPort { get; set; } = 8733;
        public static int WcfMexPort { get; set; } = 8734;
        public static bool WcfMexUse { get; set; }
        public static int RawIpPort { get; set; } = 9100;

        /// <summary>
        /// When the individual path is active, it is returned exactly as set, even if it is null or
        /// empty; otherwise the template folder beside the program is used.
        /// </summary>
        public static string PrintProcessorTemplatePath => PrintProcessorIndividualTemplatePathActive
            ? PrintProcessorIndividualTemplatePath
            : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constants.TemplateFolderName);

        public static string PrintProcessorTempPath => PrintProcessorIndividualTempPathActive
            ? PrintProcessorIndividualTempPath
            : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constants.TempFolderName);

        public static string ToJson()
        {
            try
            {
                // Serializes a newly constructed ConfigModel, not the static properties
                // themselves, so the output is whatever ConfigModel's constructor and initializers
                // produce. A serialization error gives null.
                return JsonConvert.SerializeObject(new ConfigModel());
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Configuration could not be converted to json.", e);
                return null;
            }
        }

        /// <summary>Takes every setting of the model, saves them to the configuration file and requests a restart.</summary>
        public static bool FromJson(ConfigModel settings)
        {
            // A null model changes nothing and gives false.
            if (settings == null)
                return false;
            try
            {
                Apply(settings);
                // Apply runs before the write, so if writing fails, the new values are already
                // live in memory, the file keeps the old ones and false is returned.
                File.WriteAllText(ConfigurationFile, ToJson());
                // Task.Run lets FromJson return true before any handler runs. The handlers then
                // run on a thread-pool thread, outside this try, so their exceptions are not
                // logged here.
                Task.Run(() => RequestRestartEvent?.Invoke(null, EventArgs.Empty));
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Configuration could not be written.", e);
                return false;
            }
        }

        private static void Apply(ConfigModel settings)
        {
            // Each public ConfigModel property needs a settable static property here with the same
            // name and a compatible type. Otherwise GetProperty gives null or SetValue throws, and
            // the copy stops partway.
            foreach (var property in typeof(ConfigModel).GetProperties())
                typeof(Configuration).GetProperty(property.Name).SetValue(null, property.GetValue(settings));
        }
    }
}
