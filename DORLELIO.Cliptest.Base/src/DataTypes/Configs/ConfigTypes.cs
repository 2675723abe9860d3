/*
 * Declares serializable settings classes for logging, the unconfigured-clips file, end-of-test
 * label printing and print processor instances. The first two derive from SettingsBase and give
 * every property a Setting attribute with a value. The printing classes are plain property bags
 * with no Setting attributes. PrinterEventing is completed by a second partial declaration that
 * adds its print-filter members.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs
{
    /// <summary>
    /// Log file settings of a program.
    /// </summary>
    [Serializable]
    public partial class LogDebugSettings : SettingsBase
    {
        /// <summary>
        /// MinLogLevel is typed as LogLevels, so its Setting argument is a member of that enum, not
        /// a number or a string.
        /// </summary>
        [Setting(LogLevels.Info)]
        public LogLevels MinLogLevel { get; set; }

        [Setting("")]
        public string LogPath { get; set; }

        [Setting(100)]
        public int MaxItemsCount { get; set; }
    }

    /// <summary>
    /// File of the unconfigured clips of a test: where, named and written how, and how many are kept.
    /// </summary>
    [Serializable]
    public partial class UnconfiguredClipsSettings : SettingsBase
    {
        [Setting(false)]
        public bool CheckUnconfiguredClipsEnabled { get; set; }
        [Setting(false)]
        public bool CreateFileEnabled { get; set; }
        [Setting("")]
        public string FilePath { get; set; }
        [Setting("")]
        public string FileNamePattern { get; set; }
        [Setting("")]
        public string LinePattern { get; set; }
        [Setting(0)]
        public int MaxFiles { get; set; }
    }

    /// <summary>
    /// Printing of a label when a test ends.
    /// </summary>
    [Serializable]
    public partial class PrinterEventing
    {
        public string PrintProcessorAddress { get; set; }
        public string PrinterName { get; set; }
        public string PrinterType { get; set; }
        public string LabelName { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// CopiesCount is the only member in this part of the class with an initializer, so a new
        /// instance asks for one copy. The other members keep their type defaults: null strings and
        /// false flags.
        /// </summary>
        public int CopiesCount { get; set; } = 1;
        public bool PrintToFileOnly { get; set; }
        public bool CombinedTestResult { get; set; }
    }

    /// <summary>
    /// Settings of a print processor instance.
    /// </summary>
    [Serializable]
    public partial class PrintProcessorSettings
    {
        /// <summary>
        /// Unlike the two SettingsBase classes above, no member here has a Setting attribute or an
        /// initializer, so a new instance starts with null strings, zero integers and false flags.
        /// </summary>
        public string PrintProcessorName { get; set; }
        public string DB_ConnectionString { get; set; }
        public int DB_ReconnectCycle { get; set; }
        public int DB_SkipPrintJobsOlderThanXMin { get; set; }
        public bool DebugMode { get; set; }
        public string LIC_ActivationKey { get; set; }
        public string LIC_ID { get; set; }
        public string LIC_InstallID { get; set; }
        public string LogPath { get; set; }
        public bool SaveDocumentsToDatabase { get; set; }
        public bool SaveDocumentsToDisk { get; set; }
        public string SaveDocumentsToDiskPath { get; set; }
        public bool WithoutPrinter { get; set; }
    }
}
