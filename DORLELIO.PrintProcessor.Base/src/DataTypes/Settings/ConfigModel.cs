/*
 * Gathers the service settings in one flat object that its constructor prefills from the static
 * Misc.Settings.Configuration. Values assigned after construction, such as those a JSON reader
 * sets, replace the prefilled ones property by property. The object itself writes nothing back to
 * Configuration.
 */
using System.IO;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Settings
{
    /// <summary>The service's settings as one object: the JSON of the configuration file and of the web interface.</summary>
    public class ConfigModel
    {
        /// <summary>Starts with the current settings, so a model read from JSON keeps those its JSON leaves out.</summary>
        public ConfigModel()
        {
            // Every public property is matched by name to a static property of Configuration,
            // whose current value is copied. A name missing there makes GetProperty return null
            // and the constructor throw, and an incompatible type makes SetValue throw, so a
            // property added here needs a matching property there.
            foreach (var property in typeof(ConfigModel).GetProperties())
                property.SetValue(this, typeof(Misc.Settings.Configuration).GetProperty(property.Name).GetValue(null));
        }

        public string DbConnectionString { get; set; }
        public int PrintJobSkipOlderThanXMin { get; set; }
        public int PrintJobCancelAfterXSeconds { get; set; }
        /// <summary>
        /// SearchOption is the System.IO enum, either TopDirectoryOnly or AllDirectories.
        /// </summary>
        public SearchOption PrintJobReportContentMode { get; set; }
        public string PrintProcessorName { get; set; }
        public LogLevels NLogLogPriority { get; set; }
        public string NLogLogPath { get; set; }
        public bool SaveDocumentsToDatabase { get; set; }
        public bool SaveDocumentsToDiskAsPdf { get; set; }
        public bool SaveDocumentsToDiskAsHtml { get; set; }
        public bool SaveDocumentsToDiskAsJpg { get; set; }
        public bool SaveDocumentsToDiskAsTxt { get; set; }
        public string SaveDocumentsToDiskPath { get; set; }
        public bool SaveDocumentsToDiskIntoSubfolderPerLabel { get; set; }
        public bool PrintProcessorPrintWithoutPrinter { get; set; }
        public bool PrintProcessorStandaloneMode { get; set; }
        public int PrintProcessorPollCycleInSec { get; set; }
        public bool PrintProcessorIndividualTempPathActive { get; set; }
        public string PrintProcessorIndividualTempPath { get; set; }
        public bool PrintProcessorIndividualTemplatePathActive { get; set; }
        public string PrintProcessorIndividualTemplatePath { get; set; }
        public int PrintProcessorTempPathCleanUpDays { get; set; }
        public bool ReportContentRegardlessToPrintResult { get; set; }
        public bool RfidGenerateFromFile { get; set; }
        public string LicenseData { get; set; }
        public string CertificatePath { get; set; }
        public string CertificatePassword { get; set; }
        public bool WebInterfaceHttp { get; set; }
        public bool WebInterfaceHttps { get; set; }
        public int WebInterfaceHttpPort { get; set; }
        public int WebInterfaceHttpsPort { get; set; }
        public bool WcfHost { get; set; }
        public int WcfHostPort { get; set; }
        public int WcfMexPort { get; set; }
        public bool WcfMexUse { get; set; }
        public int RawIpPort { get; set; }
    }
}
