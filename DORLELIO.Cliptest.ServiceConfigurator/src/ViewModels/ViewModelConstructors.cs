// Written for the build (missing from the first commit): the constructors of the settings pages, which set up the commands and
// collections their members use, from the pages' callers.
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    public partial class GeneralSettingsViewModel
    {
        public GeneralSettingsViewModel()
        {
            // LogDebug starts from the LogDebugSettings defaults. The out value from GetDefaults
            // is discarded, so whatever it returns is used as it is.
            LogDebug = new LogDebugSettingsViewModel(SettingsBase.GetDefaults<LogDebugSettings>(out _));
            SelectUpdateDirectoryCommand = new RelayCommand(SelectUpdateDirectory, CanSelectUpdateDirectory);
            SelectBackupDirectoryCommand = new RelayCommand(SelectBackupDirectory, CanSelectBackupDirectory);
            // The web application command has no can-execute check, so it is always enabled.
            OpenWebApplicationCommand = new RelayCommand(OpenWebApplication);
        }
    }

    public partial class LogDebugSettingsViewModel
    {
        /// <summary>
        /// The commands are created before Update, so they exist when Update fills the page from
        /// the settings.
        /// </summary>
        public LogDebugSettingsViewModel(LogDebugSettings settings)
        {
            SelectPathCommand = new RelayCommand(SelectPath, CanSelectPath);
            OpenLogsFolderCommand = new RelayCommand(OpenLogsFolder, CanOpenLogsFolder);
            Update(settings);
        }
    }

    public partial class ReceiverSettingViewModel
    {
        /// <summary>
        /// All of the state comes from Update, so this page shows exactly the receiver setting it
        /// is given.
        /// </summary>
        public ReceiverSettingViewModel(ReceiverSetting receiver) => Update(receiver);
    }

    public partial class ReceiverSettingTestViewModel
    {
        /// <summary>
        /// Keeps the receiver page the test runs against. ReceivedData starts empty, and starting
        /// and stopping the test each have their own can-execute check.
        /// </summary>
        public ReceiverSettingTestViewModel(ReceiverSettingViewModel receiverViewModel)
        {
            _receiverViewModel = receiverViewModel;
            ReceivedData = new ExtendedObservableCollection<ClipStatus>();
            StartComPortTestCommand = new RelayCommand(DoStartReceiverTest, CanStartReceiverTest);
            StopComPortTestCommand = new RelayCommand(DoStopReceiverTest, CanStopReceiverTest);
        }
    }

    public partial class PrintProcessorMappingViewModel
    {
        public PrintProcessorMappingViewModel()
        {
            _testPrintProcessorUri = new RelayCommand(OnTestPrintProcessorUriExecute, OnTestPrintProcessorUriCanExecute);
            _discover = new RelayCommand(OnDiscoverExecute, OnDiscoverCanExecute);
        }

        /// <summary>
        /// Chains to the parameterless constructor, so both commands exist before Update applies
        /// the mapping.
        /// </summary>
        public PrintProcessorMappingViewModel(PrintProcessorMapping mapping) : this() => Update(mapping);
    }

    public partial class PrintProcessorMappingListViewModel
    {
        /// <summary>
        /// Mappings starts as an empty collection, and the add and delete commands each have their
        /// own can-execute check.
        /// </summary>
        public PrintProcessorMappingListViewModel()
        {
            Mappings = new System.Collections.ObjectModel.ObservableCollection<PrintProcessorMappingViewModel>();
            AddPrintProcessorMappingCommand = new RelayCommand(ExecuteAddPrintProcessorMapping, CanExecuteAddPrintProcessorMapping);
            DeletePrintProcessorMappingCommand = new RelayCommand(ExecuteDeletePrintProcessorMapping, CanExecuteDeletePrintProcessorMapping);
        }
    }

    public partial class PurgeElementViewModel
    {
        public PurgeElementViewModel(PurgeElement element) => Update(element);
    }

    public partial class PurgeSettingsViewModel
    {
        /// <summary>
        /// PurgeElements starts empty so that elements can be added to it later.
        /// </summary>
        public PurgeSettingsViewModel() => PurgeElements = new ExtendedObservableCollection<PurgeElementViewModel>();
    }

    /// <summary>
    /// The service's connection state as the configurator knows it (it keeps no connection of its own, so it stays Disconnected).
    /// </summary>
    internal static class GUIDataTypeExtension
    {
        /// <summary>
        /// Static and shared: it holds the enum's default value until something assigns it.
        /// </summary>
        public static Base.DataTypes.Enums.ConnectionState ServiceConnectionState { get; set; }
    }

    internal static class ServiceStrings
    {
        /// <summary>
        /// A message prefix; the failure's detail text is appended after the colon.
        /// </summary>
        public const string STR_DATABASE_CALLBACK_LOAD_PRODUCTIONSERVER_DEVICES = "Loading the production server interfaces failed: ";
    }
}

namespace DORLELIO.Cliptest.Service.GUI.Localization
{
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Misc;

    public partial class LocalizeManager
    {
        /// <summary>
        /// Passes the executing assembly's name and three logging callbacks, at Trace, Info and
        /// Error level, to the base constructor.
        /// </summary>
        public LocalizeManager() : base(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
            (m, e) => Logger.Log(LogLevels.Trace, m, e), (m, e) => Logger.Log(LogLevels.Info, m, e), (m, e) => Logger.Log(LogLevels.Error, m, e)) { }
    }

    /// <summary>
    /// Texts by number and by key; the texts are not part of the first commit, so a number answers a placeholder built from it
    /// and a key the resource of that name.
    /// </summary>
    internal static class Language
    {
        /// <summary>
        /// Builds the text from the number alone: 42 gives "Text#42".
        /// </summary>
        public static string Translate(int id) => $"Text#{id}";
    }
}

namespace DORLELIO.Cliptest.Service.GUI.Converters
{
    internal class Localizer
    {
        /// <summary>
        /// One shared instance for every caller.
        /// </summary>
        public static Localizer Instance { get; } = new Localizer();

        /// <summary>
        /// Looks the key up in the assembly's resources; a key with no resource yields "{0}"
        /// instead of null.
        /// </summary>
        public string Translate(string key) => Properties.Resources.ResourceManager.GetString(key) ?? "{0}";
    }
}
