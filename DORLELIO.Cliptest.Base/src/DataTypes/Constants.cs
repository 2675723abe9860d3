using DORLELIO.Library.Settings;
using System;
using System.Linq;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Some general constants which are not WPF specific
    /// </summary>
    static public partial class Constants
    {
        /// <summary>
        /// Name of the production interface used when no production interface has been selected.
        /// </summary>
        public const string StandaloneInterfaceName = "NONE";

        /// <summary>
        /// Name of the production interface which does nothing
        /// </summary>
        public const string EmptyProductionInterfaceName = "EmptyProductionInterface";

        /// <summary>
        /// Client ID used when no specific client has been given. Its value differs from
        /// StandaloneInterfaceName, and the two are separate identifiers.
        /// </summary>
        public const string DefaultClientID = "DEFAULT";

        /// <summary>
        /// Client ID under which MasterData work is identified. The text matches
        /// AppConfigServiceMasterDataFolder, but the two constants are independent, so changing one
        /// does not change the other.
        /// </summary>
        public const string MasterDataClientId = "MasterData";

        /// <summary>
        /// Settings file name of the service. It is paired with AppConfigServiceFolder and is
        /// expected to be found inside that folder.
        /// </summary>
        public const string AppConfigServiceFilename = "DORLELIO.Cliptest.Service.settings";

        /// <summary>
        /// Settings file name of the ServiceConfigurator. It is paired with
        /// AppConfigServiceConfiguratorFolder.
        /// </summary>
        public const string AppConfigServiceConfiguratorFilename = "DORLELIO.Cliptest.ServiceConfigurator.settings";

        /// <summary>
        /// Settings file name of the Reporting application. It is paired with
        /// AppConfigReportingFolder.
        /// </summary>
        public const string AppConfigReportingFilename = "DORLELIO.Cliptest.Reporting.settings";

        /// <summary>
        /// Folder of the service settings. Each folder name equals its settings file name without
        /// the ".settings" suffix, and renaming one without the other breaks that pairing.
        /// </summary>
        public const string AppConfigServiceFolder = "DORLELIO.Cliptest.Service";

        public const string AppConfigServiceConfiguratorFolder = "DORLELIO.Cliptest.ServiceConfigurator";

        public const string AppConfigReportingFolder = "DORLELIO.Cliptest.Reporting";

        /// <summary>
        /// Eventing folder. No settings file name is declared for it in this class.
        /// </summary>
        public const string AppConfigEventingFolder = "DORLELIO.Cliptest.Eventing";

        /// <summary>
        /// Subfolder names used below the service folder. They are relative names, not full paths.
        /// </summary>
        public const string AppConfigServiceTempFolder = "Temp";

        public const string AppConfigServiceMasterDataFolder = "MasterData";

        public const string AppConfigServiceConfigurationFolder = "Configuration";

        public const string AppConfigServiceTraceabilityFolder = "Traceability";

        /// <summary>
        /// Base names of the traceability files, with no extension. The extension is added
        /// elsewhere.
        /// </summary>
        public const string AppConfigServiceTraceabilityClipLogFileName = "ClipLog";

        public const string AppConfigServiceTraceabilityADATFileName = "ADAT_TestData";

        /// <summary>
        /// Settings file name of the ViewClient. It is paired with AppConfigViewClientFolder.
        /// </summary>
        public const string AppConfigViewClientFilename = "DORLELIO.Cliptest.ViewClient.settings";

        public const string AppConfigViewClientFolder = "DORLELIO.Cliptest.ViewClient";

        /// <summary>
        /// Settings file name of the MasterData application. It is paired with
        /// AppConfigMasterDataFolder.
        /// </summary>
        public const string AppConfigMasterDataFilename = "DORLELIO.Cliptest.MasterData.settings";

        public const string AppConfigMasterDataFolder = "DORLELIO.Cliptest.MasterData";

        /// <summary>
        /// Company and product folder names. These form the path segments for program data, company
        /// first, then product.
        /// </summary>
        public const string ProgrammDataCompanyFolder = "Sample Company";

        public const string ProgrammDataProductFolder = "DORLELIO.Cliptest";

        /// <summary>
        /// Placeholder shown or stored when a clip has no known address. It is an ordinary string,
        /// so a real address equal to "Unknown" cannot be told apart from it.
        /// </summary>
        public const string ClipAddressUnknown = "Unknown";

        /// <summary>
        /// Default Filename extension of MasterData
        /// </summary>
        public const string MasterDataFileExtension = ".csv";

        /// <summary>
        /// Token to identify comment line  in CSV file.
        /// </summary>
        public const string MasterDataCommentToken = "#";

        /// <summary>
        /// Separators used to split the fields of a MasterData line
        /// </summary>
        static public readonly string[] MasterDataSeparators = new string[]
        {
                "<unreadable-separator-1>",
                "<unreadable-separator-2>"
        };

        /// <summary>
        /// Header of CSV file for PinStaus MasterData
        /// </summary>
        public const string MasterDataPinStatusHeader = "LED; Address; Board; ForceTest; KSKType(optional); Description(optional); ClipGroup(optional)";

        /// <summary>
        /// Hesader of CSV file for PinStaus MasterData with Name and IsReferenceClip
        /// </summary>
        public const string MasterDataPinStatusHeaderNewFormat = "LED; Address; Board; ForceTest; KSKType(optional); Description(optional); ClipGroup(optional); Name(optional); IsReferenceClip(optional)";
        /// <summary>
        /// Header of CSV file for Coordinates MasterData
        /// </summary>
        public const string MasterDataCoordinatesHeader = "Board; KSKType(optional); LED; X; Y";

        /// <summary>
        /// Header of CSV file for ClipList MasterData
        /// </summary>
        public const string MasterDataClipListHeader = "VariantName; Board; LED; Comment; Workplaces(optional)";

        /// <summary>
        /// Header of CSV file for Variants MasterData
        /// </summary>
        public const string MasterDataVariantsHeader = "VariantName; KSKType; Comment; Parameters";

        /// <summary>
        /// Header of CSV file for Modules MasterData
        /// </summary>
        public const string MasterDataModulesHeader = "Modulename; LED";

        /// <summary>
        /// SAP Import ZCREA Header
        /// </summary>
        public const string MasterDataSAPImportZCREAHeader = "KSK; LIUMF";

        /// <summary>
        /// SAP Import ZCREA Modules Header
        /// </summary>
        public const string MasterDataSAPImportZCREAModulesHeader = "KSK; MODULE";

        /// <summary>
        /// SAP Import OGC Header
        /// </summary>
        public const string MasterDataSAPImportOGCHeader = "LED; Module";

        /// <summary>
        /// Default Filename extension of SAPImport csv files
        /// </summary>
        public const string SAPImportFileExtension = MasterDataFileExtension;

        /// <summary>
        /// Builds the file-dialog filter "(*.csv)|*.csv" from SAPImportFileExtension, which is the
        /// MasterData extension. Changing the MasterData extension therefore changes the SAP import
        /// filter as well. The "description|pattern" pair form must be kept for the dialog to
        /// accept it.
        /// </summary>
        public const string SAPImprtFileFilter = "(*" + SAPImportFileExtension + ")|*" + SAPImportFileExtension;

        /// <summary>
        /// Definition of demo duration in days
        /// </summary>
        public const int DemoDurationInDays = 50;

        /// <summary>
        /// Name of Cliptest service
        /// </summary>
        public const string ServiceName = "DORLELIO.Cliptest";

        /// <summary>
        /// Restart timeout
        /// </summary>
        public const int ServiceRestartTimeout = 60000;

        /// <summary>
        /// Filter used to import a scanned board image
        /// </summary>
        public const string BoardImageFileFilter = "(*.jpg;*.jpeg;*.png)|*.jpg;*.jpeg;*.png";

        /// <summary>
        /// Maximum allowed file size when selecting a scanned board image file
        /// </summary>
        public const long BoardImageMaximumFileSizeInMByte = 8;

        /// <summary>
        /// Defines the ID used to identity a scanned board image for the Scanner Interface
        /// </summary>
        public const string ScannerServiceID = "Service";
        /// <summary>
        /// If client not alive, force unsubscribe after this delay
        /// </summary>
        public const int ForceClientUnsubscribeDelay = 1800000;
        /// <summary>
        /// File name used for error log export file
        /// </summary>
        public const string ErrorLogExportFileName = "ErrorLog";

        /// <summary>
        /// Name of Report with general information (Page1)
        /// </summary>
        public const string PrintingTableNameGeneral = "General";


        /// <summary>
        /// Name of Report with variant parameters
        /// </summary>
        public const string PrintingTableNameVariantParameters = "VariantParameters";

        /// <summary>
        /// Name of Report with scan information (Page2)
        /// </summary>
        public const string PrintingTableNameScans = "Scans";

        /// <summary>
        /// Name of Report with critical events (Page3)
        /// </summary>
        public const string PrintingTableNameCriticalEvents = "CriticalEvents";

        /// <summary>
        /// Name of Report with user notes (Page4)
        /// </summary>
        public const string PrintingTableNameNotes = "Notes";

        /// <summary>
        /// Name of Report with clips information
        /// </summary>
        public const string PrintingTableNameClips = "Clips";

        /// <summary>
        /// Defines how many lines are saved from ClipLogService to 
        /// Backup folder database.
        /// </summary>
        public const int BackupClipLogItemsCount = 10000;

        /// <summary>
        /// Defines how many ADAT test data lines are saved to
        /// Backup folder database.
        /// </summary>
        public const int BackupADAT_TestDataItemsCount = 10000;


        /// <summary>
        /// Name of the file used to backup database
        /// </summary>
        public const string BackupFileName = "CliptestBackup";

        /// <summary>
        /// Name of the database backend to use.
        /// </summary>
        public const string SqlBackendName = "SqlBackend";

        /// <summary>
        /// Name of the empty backend not supporting any database
        /// </summary>
        public const string EmptyBackendName = "EmptyBackend";

        /// <summary>
        /// Name of the file backend
        /// </summary>
        public const string FileBackendName = "FileBackend";

        /// <summary>
        /// Name of the CSV file backend
        /// </summary>
        public const string CsvFileBackendName = "CsvFileBackend";

        /// <summary>
        /// Name of the Demo backend not supporting any database
        /// </summary>
        public const string DemoBackendName = "DemoBackend";

        /// <summary>
        /// Uri used to connect named pipe
        /// </summary>
        public const string NamedPipeBindingUri = "net.pipe://localhost/Cliptest";

        /// <summary>
        /// Name used to register feature extensions at the global feature provider factory
        /// </summary>
        public const string CliptestFeatureProviderFactoryName = "Cliptest";

        /// <summary>
        /// REGEX pattern for extracting Bookmarks
        /// </summary>
        public const string BookmarkPattern = @"\[([^\[\]]*)\]";
    }
}
