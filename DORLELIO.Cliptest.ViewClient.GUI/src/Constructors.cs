// Written for the build (missing from the first commit): constructors and small members that 002's callers use, from those callers.
using System.Reflection;
using System.Collections.ObjectModel;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.Localization
{
    public partial class LocalizeManager
    {
        /// <summary>
        /// Passes the name of the assembly holding this code to the base, followed by three
        /// callbacks that forward a message and an exception to Logger at Trace, Info and Error
        /// level, in that order.
        /// </summary>
        public LocalizeManager() : base(Assembly.GetExecutingAssembly().GetName().Name,
            (m, e) => Logger.Log(LogLevels.Trace, m, e), (m, e) => Logger.Log(LogLevels.Info, m, e), (m, e) => Logger.Log(LogLevels.Error, m, e)) { }

        // the key of a text is the name of its property (its getter is get_<name>)
        private static string GetTranslationKey(MethodBase getter) => getter.Name.StartsWith("get_") ? getter.Name.Substring(4) : getter.Name;

        // the text of a key (LocalizationProvider.Instance[key] of the dashboard dialogs)
        public string this[string key] => GetText(key);
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// Gives the view models a short path to the localization singleton, so callers can write
    /// LocalizationProvider.Instance[key] and get the text through the indexer of LocalizeManager.
    /// </summary>
    internal static class LocalizationProvider
    {
        /// <summary>
        /// Reads LocalizeManager.Instance again on every access and keeps no copy of its own.
        /// </summary>
        internal static Localization.LocalizeManager Instance => Localization.LocalizeManager.Instance;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System.Collections.ObjectModel;
    using DORLELIO.Cliptest.DataAccess;
    using DORLELIO.Cliptest.ViewClient.GUI.Logic;

    public partial class SettingsViewModel
    {
        /// <summary>
        /// Builds every settings section, then the four commands, then the communication
        /// subscriptions. Each command pairs an execute handler with a can-execute handler on this
        /// instance.
        /// </summary>
        public SettingsViewModel(OperatorWindowManager operatorWindowManager)
        {
            _operatorWindowManager = operatorWindowManager;
            // Each SettingsViewModel creates its own RS232Operations and does not share one.
            _rs232Operations = new RS232Operations();
            General = new GeneralSettingsViewModel();
            Processing = ProcessingSettingsViewModel.Initialize();
            Scanners = ScannersListSettingsViewModel.Initialize();
            ScanCodeSettings = ScanCodeSettingsViewModel.Initialize();
            Receivers = ReceiversListSettingsViewModel.Initialize();
            Monitor = MonitorSettingsViewModel.Initialize();
            // Must follow the assignment of Monitor, or the subscription would dereference null.
            // From then on a save request raised by the monitor section runs SaveChangesRequested
            // here.
            Monitor.RequestSettingsSave += SaveChangesRequested;
            Display = DisplaySettingsViewModel.Initialize();
            OperatorsSettings = OperatorsListViewModel.Initialize();
            CounterEvents = CounterSettingListViewModel.Initialize();
            PrintingEvents = PrintingSettingListViewModel.Initialize();
            SaveChangesCommand = new RelayCommand(SaveChangesCommand_ExecuteHandler, SaveChangesCommand_CanExecuteHandler);
            DiscardChangesCommand = new RelayCommand(DiscardChangesCommand_ExecuteHandler, DiscardChangesCommand_CanExecuteHandler);
            ImportCommand = new RelayCommand(ImportCommand_ExecuteHandler, ImportCommand_CanExecuteHandler);
            ExportCommand = new RelayCommand(ExportCommand_ExecuteHandler, ExportCommand_CanExecuteHandler);
            // Subscribes to both communication events in the constructor, so responses and
            // exceptions reach this instance as soon as it exists, and the constructor itself
            // never removes the handlers.
            Communication.ResponseReceived += CommonTools_ResponseReceived;
            Communication.ExceptionOccured += CommonTools_ExceptionOccured;
        }
    }

    public partial class GeneralSettingsViewModel
    {
        /// <summary>
        /// LoadSettings runs last, after LocalSettings, LogDebug and Languages are assigned, so
        /// whatever it touches on them is already constructed.
        /// </summary>
        public GeneralSettingsViewModel()
        {
            LocalSettings = new LocalSettingsViewModel();
            LogDebug = new LogDebugSettingsViewModel();
            // The language list is built from whatever the localization singleton's GetLanguages
            // returns while this constructor runs.
            Languages = new Base.GUI.MvvmLib.DataTypes.ExtendedObservableCollection<Library.WPF.Localization.Model.Language>(Localization.LocalizeManager.Instance.GetLanguages());
            LoadSettings();
        }
    }

    public partial class LocalSettingsViewModel
    {
        public LocalSettingsViewModel()
        {
            // The client id is set up before the commands are created, so it is in place before
            // either command can run.
            InitializeClientId();
            TestConnectionCommand = new RelayCommand(ExecuteTestConnection, CanExecuteTestConnection);
            DiscoverCommand = new RelayCommand(ExecuteDiscover, CanExecuteDiscover);
        }
    }

    public partial class LogDebugSettingsViewModel
    {
        /// <summary>
        /// Creates the two commands only; each has a can-execute handler that decides when the
        /// button is active.
        /// </summary>
        public LogDebugSettingsViewModel()
        {
            SelectPathCommand = new RelayCommand(ExecuteSelectPath, CanExecuteSelectPath);
            OpenLogsFolderCommand = new RelayCommand(ExecuteOpenLogsFolder, CanExecuteOpenLogsFolder);
        }
    }

    public partial class ProcessingSettingsViewModel
    {
        /// <summary>
        /// All four child view models exist before Update(settings) runs, so Update can fill them
        /// without meeting null.
        /// </summary>
        public ProcessingSettingsViewModel(ProcessingSettings settings)
        {
            TestSetting = new TestSettingsViewModel();
            TestParameter = new TestParameterViewModel();
            StatisticData = new StatisticDataViewModel();
            WorkplacesToActFor = new WorkplacesToActForViewModel();
            Update(settings);
        }
    }

    public partial class ScanCodeSettingsViewModel
    {
        public ScanCodeSettingsViewModel(ScannerMessageConfiguration configuration)
        {
            // The collection must exist before Update(configuration), because Update is what fills
            // it with sequences.
            ScanCodeSequences = new ExtendedObservableCollection<ScanCodeSequenceViewModel>();
            CreateCommands();
            Update(configuration);
        }
    }

    public partial class ScanCodeConfigurationViewModel
    {
        /// <summary>
        /// The help command is created before Update(setting), so the command exists whatever state
        /// Update leaves.
        /// </summary>
        public ScanCodeConfigurationViewModel(ScannerMessageSetting setting)
        {
            ShowHelpCommand = new RelayCommand(ShowHelp, CanShowHelp);
            Update(setting);
        }
    }

    public partial class ScannerSettingViewModel
    {
        public ScannerSettingViewModel(ScannerSetting scanner)
        {
            // Adds one escape character per execution; the paired handler decides when adding is
            // allowed.
            AddEscapeCharCommand = new RelayCommand(AddEscapeChar, CanAddEscapeChar);
            ClearEscapeCharsCommand = new RelayCommand(ClearEscapeChars, CanClearEscapeChars);
            Update(scanner);
        }
    }

    public partial class ReceiverSettingViewModel
    {
        /// <summary>
        /// Every property comes from Update(receiver); the constructor adds nothing else.
        /// </summary>
        public ReceiverSettingViewModel(ReceiverSetting receiver) => Update(receiver);
    }

    public partial class OperatorSettingViewModel
    {
        /// <summary>
        /// Fills the view model from an existing operator through Update.
        /// </summary>
        public OperatorSettingViewModel(Base.ClientSettings.Operator op) => Update(op);

        /// <summary>
        /// Leaves every property at its default and does not call Update.
        /// </summary>
        public OperatorSettingViewModel() { }
    }

    public partial class OperatorsListViewModel
    {
        public OperatorsListViewModel()
        {
            // The list starts empty, so both the delete and the change-password commands begin
            // with no operator to act on.
            Operators = new ObservableCollection<OperatorSettingViewModel>();
            AddNewOperatorCommand = new RelayCommand(AddNewOperatorCommandHandler, AddNewOperatorCommandCanExecuteHandler);
            DeleteSelectedOperatorCommand = new RelayCommand(DeleteSelectedOperatorCommandHandler, DeleteSelectedOperatorCommandCanExecuteHandler);
            ChangePasswordCommand = new RelayCommand(ChangePasswordCommandHandler, ChangePasswordCommandCanExecuteHandler);
        }
    }

    public partial class MonitorSettingsViewModel
    {
        public MonitorSettingsViewModel(MonitorSettings settings)
        {
            // Number is the zero-based position of the screen in Screen.AllScreens. With two
            // screens they get Numbers 0 and 1, and OperatorWindowViewModel later looks a monitor
            // up by this Number.
            AvailableMonitors = new ExtendedObservableCollection<ScreenViewModel>(System.Windows.Forms.Screen.AllScreens
                .Select((screen, number) => new ScreenViewModel { Screen = screen, Number = number, Name = screen.DeviceName }));
            // Enum.GetValues returns one entry per member, so two members that share a numeric
            // value would give equal values twice. Distinct keeps only the first, so every value
            // shows once in the list.
            OperatorHeaders = new ExtendedObservableCollection<OperatorHeaderType>(Enum.GetValues<OperatorHeaderType>().Distinct());
            OperatorWindowTypes = new ExtendedObservableCollection<OperatorWindowType>(Enum.GetValues<OperatorWindowType>().Distinct());
            ClearSelectedMonitorCommand = new RelayCommand(Clear, ClearCanExec);
            IdentifyMonitorsCommand = new RelayCommand(IdentifyMonitors, IdentifyMonitorsCanExec);
            // Update(settings) runs after the monitor list and both enum lists exist.
            Update(settings);
        }
    }

    public partial class ListLayoutViewModel
    {
        /// <summary>
        /// Reads monitorLayout.Id directly, so a null monitorLayout throws here.
        /// </summary>
        public ListLayoutViewModel(ListMonitorLayout monitorLayout, ListLayoutSettings layoutSettings)
        {
            ViewEntries = new ExtendedObservableCollection<ListLayoutEntryViewModel>();
            _layoutId = monitorLayout.Id;
            // The entries are built from the layout and its settings before the constructor
            // returns.
            AddViewEntries(monitorLayout, layoutSettings);
            // SettingsLoaded is reached through the type name, so it is a static event. The
            // handler keeps this instance reachable for as long as it stays subscribed.
            SettingsViewModel.SettingsLoaded += OnSettingsLoaded;
        }
    }

    public partial class ListLayoutEntryViewModel
    {
        public ListLayoutEntryViewModel(Guid layoutId, ListViewItemSetting viewSettings)
        {
            LayoutId = layoutId;
            // Without view settings, a new ListViewItemSetting is made whose Id is the layout id.
            // For example, layoutId G with null viewSettings gives ViewSettings.Id == G.
            ViewSettings = viewSettings ?? new ListViewItemSetting { Id = layoutId };
            SubscribeHeaderMenu();
            // Same static event as the layout itself, so each entry and its layout both react when
            // settings are loaded.
            SettingsViewModel.SettingsLoaded += OnSettingsLoaded;
        }
    }

    public partial class MatrixLayoutViewModel
    {
        public MatrixLayoutViewModel(MatrixMonitorLayout monitorLayout, MatrixLayoutSettings settings)
        {
            LayoutId = monitorLayout.Id;
            // A null settings argument is replaced by a new MatrixLayoutSettings, so _settings is
            // never null after this constructor.
            _settings = settings ?? new MatrixLayoutSettings();
            // The matrix is fed by the communication events subscribed in these two lines.
            Communication.ResponseReceived += Communication_ResponseReceived;
            Communication.ExceptionOccured += Communication_ExceptionOccured;
        }
    }

    public partial class ImageLayoutViewModel
    {
        public ImageLayoutViewModel(ImageMonitorLayout monitorLayout, ImageLayoutSettings settings)
        {
            LayoutId = monitorLayout.Id;
            // ViewSettings is created before Update, and Update receives the settings argument as
            // passed, null included.
            ViewSettings = new ImageLayoutSettingsViewModel();
            ViewSettings.Update(settings);
            // Starts with no clips; clips arrive through Communication_DataReceived.
            CurrentClips = new ExtendedObservableCollection<ClipStatusViewModel>();
            Communication.ResponseReceived += Communication_DataReceived;
            Communication.ExceptionOccured += OnErrorOccured;
            SaveSettingsCommand = new RelayCommand(OnSaveSettings, CanSaveSettings);
            ResetSettingsCommand = new RelayCommand(OnResetSettings, CanResetSettings);
            ToggleZoomControlVisibiltyCommand = new RelayCommand(OnToggleZoomControlVisibilty, CanToggleZoomControlVisibilty);
        }
    }

    public partial class BELTEZALayoutViewModel
    {
        /// <summary>
        /// Stores only the layout's Id.
        /// </summary>
        public BELTEZALayoutViewModel(BELTEZAMonitorLayout monitorLayout, BELTEZALayoutSettings settings) => LayoutId = monitorLayout.Id;
    }

    public partial class ClipStateGridViewModel
    {
        /// <summary>
        /// Stores only the layout's Id.
        /// </summary>
        public ClipStateGridViewModel(ClipStateMonitorLayout monitorLayout, ClipStateLayoutSettings settings) => LayoutId = monitorLayout.Id;
    }

    public partial class ClipStateEmptyTestGridViewModel
    {
        /// <summary>
        /// Stores only the layout's Id.
        /// </summary>
        public ClipStateEmptyTestGridViewModel(ClipStateEmptyTestMonitorLayout monitorLayout, ClipStateEmptyTestLayoutSettings settings) => LayoutId = monitorLayout.Id;
    }

    public partial class OperatorWindowViewModel
    {
        /// <summary>
        /// A null layout is allowed. SelectedLayout is then null and no save-request handler is
        /// attached.
        /// </summary>
        public OperatorWindowViewModel(string name, int screenNumber, Operators.ILayoutViewModel layout)
        {
            Name = name;
            ScreenNumber = screenNumber;
            SelectedLayout = layout;
            if (layout != null) layout.RequestSettingsSave += LayoutSettingsViewModelOnRequestSettingsSave;
        }

        /// <summary>
        /// Runs the three-argument constructor first, so name, screen number, layout and the save
        /// subscription are set before the settings are read.
        /// </summary>
        public OperatorWindowViewModel(string name, int screenNumber, CliptestViewModel cliptest, Operators.ILayoutViewModel layout, SettingsViewModel settings)
            : this(name, screenNumber, layout)
        {
            Display = settings.Display;
            // FirstOrDefault gives null when no scanner is configured, so _scannerSetting may be
            // null.
            _scannerSetting = settings.Scanners.Elements.FirstOrDefault();
            // Keeps the object returned by ScanCodeSettings.Save() at construction time.
            _scannerMessageConfiguration = settings.ScanCodeSettings.Save();
            // First throws InvalidOperationException when no monitor has this Number. For example,
            // with two screens (Numbers 0 and 1) a screenNumber of 2 throws, and the window model
            // is not built.
            LoadOperatorHeaderSettings(settings.Monitor.AvailableMonitors.First(m => m.Number == screenNumber).ConfiguredHeader.Save());
            // CurrentTest is assigned last, after the header settings are loaded.
            CurrentTest = cliptest;
        }
    }

    public partial class DebugModeViewModel
    {
        // attaches the handlers Dispose detaches; sending is possible until a simulated action awaits its answer
        public DebugModeViewModel()
        {
            // Both autocomplete lists start empty.
            ScanMessageAutoComplete = new ObservableCollection<string>();
            ClipStatusAddressAutoComplete = new ObservableCollection<string>();
            SendPossible = true;
            SimulateScanCommand = new RelayCommand(SimulateScan, CanSimulateScan);
            SimulateClipStatusCommand = new RelayCommand(SimulateClipStatus, CanSimulateClipStatus);
            // These two handlers are attached together with the one to the static SettingsLoaded
            // event below.
            Communication.ExceptionOccured += OnExceptionOccured;
            Communication.ResponseReceived += OnResponseReceived;
            SettingsViewModel.SettingsLoaded += OnSettingsLoaded;
        }
    }

    public partial class OverviewViewModel
    {
        public OverviewViewModel(SettingsViewModel clientSettings, CliptestViewModel currentTest)
        {
            // Keeps the settings and the current test passed in; this constructor does not copy
            // them.
            ClientSettings = clientSettings;
            CurrentTest = currentTest;
            ServiceStatus = new ObservableCollection<ServiceStatusViewModel>();
            ServiceLogMessages = new ObservableCollection<ServiceErrorLogViewModel>();
            LogMessages = new ObservableCollection<LogMessage>();
            // Reload has an execute handler only; no can-execute handler is passed.
            ReloadCommand = new RelayCommand(Reload_ExecuteHandler);
        }
    }

    public partial class LoginDialogViewModel
    {
        /// <summary>
        /// Delegates with a null username, so the dialog opens with no name filled in.
        /// </summary>
        public LoginDialogViewModel(OperatorGroups minimumGroupLevel, LoginDialogSources source) : this(null, minimumGroupLevel, source) { }

        /// <summary>
        /// The minimum group level and the source are stored for the command handlers. The
        /// affirmative command's can-execute handler decides when the dialog can be confirmed.
        /// </summary>
        public LoginDialogViewModel(string username, OperatorGroups minimumGroupLevel, LoginDialogSources source)
        {
            Username = username;
            MinimumGroupLevel = minimumGroupLevel;
            Source = source;
            AffirmativeButtonCommand = new RelayCommand(ExecuteAffirmativeButtonCommand, CanExecuteAffirmativeButtonCommand);
            NegativeButtonCommand = new RelayCommand(ExecuteNegativeButtonCommand, CanExecuteNegativeButtonCommand);
        }
    }

    public partial class PrintingSettingListViewModel
    {
        public PrintingSettingListViewModel()
        {
            // The event list and the list of available print processors both start empty.
            PrintingEvents = new ObservableCollection<PrintingSettingViewModel>();
            AvailablePrintProcessors = new ExtendedObservableCollection<PrintProcessorViewModel>();
            AddPrintingEventCommand = new RelayCommand(AddPrintingEvent, CanAddExecute);
            DeletePrintingEventCommand = new RelayCommand(DeletePrintingEvent, CanDeleteExecute);
        }
    }

    public partial class CounterSettingViewModel
    {
        /// <summary>
        /// this() runs the parameterless constructor first, then Update(settings) fills the view
        /// model from the counter settings.
        /// </summary>
        public CounterSettingViewModel(CounterEventing settings) : this() => Update(settings);
    }

    public partial class PrintingSettingViewModel
    {
        public PrintingSettingViewModel(PrinterEventing settings, IEnumerable<PrintProcessorViewModel> printProcessors)
        {
            SelectFolderDialogCommand = new RelayCommand(SelectFolderDialog);
            OpenLogsFolderCommand = new RelayCommand(OpenLogsFolder, CanOpenLogsFolder);
            OpenDocumentsFolderCommand = new RelayCommand(OpenDocumentsFolder, CanOpenDocumentsFolder);
            // Update(settings) runs before the processor list is set, so the processor list is
            // applied after the settings have been loaded.
            Update(settings);
            UpdateAvailablePrintProcessor(printProcessors);
        }
    }

    public partial class PrintProcessorViewModel
    {
        /// <summary>
        /// this() runs the parameterless constructor first, then Update(instance) fills the view
        /// model from the print processor instance.
        /// </summary>
        public PrintProcessorViewModel(PrintProcessorInstance instance) : this() => Update(instance);
    }

    public partial class TestModeViewModel
    {
        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public TestModeViewModel() { }
        /// <summary>
        /// Fills the view model from an existing test mode through Update.
        /// </summary>
        public TestModeViewModel(TestModeInstance instance) => Update(instance);
    }

    public partial class CriticalEventTriggerViewModel
    {
        public CriticalEventTriggerViewModel(CriticalEventTrigger value, CriticalEventTrigger selected)
        {
            Value = value;
            // HasFlag is true when all bits of value are set in selected. If value has bit 1 and
            // selected has bits 1 and 2, the item starts selected. A value of zero always counts
            // as selected.
            IsSelected = selected.HasFlag(value);
        }
    }

    public partial class ClipGroupBehaviourViewModel
    {
        public ClipGroupBehaviourViewModel(ClipGroupBehaviour value, ClipGroupBehaviour selected)
        {
            Value = value;
            // Same HasFlag rule: the item starts selected when all of value's bits are in
            // selected, and a zero value is always selected.
            IsSelected = selected.HasFlag(value);
        }
    }

    public partial class MatrixRowViewModel
    {
        public MatrixRowViewModel(SortableString rowKey, List<ClipStatusViewModel> rowClips, ExtendedObservableCollection<SortableString> columnKeys,
            MatrixConfiguration configuration, TestType testType)
        {
            RowKey = rowKey;
            ColumnKeys = columnKeys;
            // Builds one column per column key, in key order, and hands it the row clips whose X
            // equals that key. For keys "1" and "2" and clips with X "1", "1" and "3", column "1"
            // gets two clips, column "2" gets none, and the "3" clip appears in no column.
            Columns = new ExtendedObservableCollection<MatrixColumnViewModel>(columnKeys.Select(key =>
                new MatrixColumnViewModel(key, rowClips.Where(clp => key.Equals(clp.X)).ToList(), false, testType)));
        }
    }

    public partial class DisplaySettingsViewModel
    {
        // the shared styles start at the defaults CliptestViewModel uses (nothing else creates them); Update(settings) overwrites them
        static DisplaySettingsViewModel()
        {
            // The name and the caption of each shared style are the state's member name, so
            // ClipTestState.Ok gives "Ok" for both.
            SharedOk = new ClipStateStyleViewModel($"{ClipTestState.Ok}", $"{ClipTestState.Ok}", RowStyle.GetOkDefaults(), ClipTestState.Ok);
            SharedGroupOk = new ClipStateStyleViewModel($"{ClipTestState.GroupOk}", $"{ClipTestState.GroupOk}", RowStyle.GetGroupOkDefaults(), ClipTestState.GroupOk);
            SharedMissing = new ClipStateStyleViewModel($"{ClipTestState.Missing}", $"{ClipTestState.Missing}", RowStyle.GetMissingDefaults(), ClipTestState.Missing);
            SharedNeedless = new ClipStateStyleViewModel($"{ClipTestState.NeedlessPressed}", $"{ClipTestState.NeedlessPressed}", RowStyle.GetNeedlessDefaults(), ClipTestState.NeedlessPressed);
            SharedUnconfigured = new ClipStateStyleViewModel($"{ClipTestState.Unconfigured}", $"{ClipTestState.Unconfigured}", RowStyle.GetUnconfiguredDefaults(), ClipTestState.Unconfigured);
        }

        /// <summary>
        /// StateStyles starts empty; the instance Update(settings) decides its contents.
        /// </summary>
        public DisplaySettingsViewModel(DisplaySettings settings)
        {
            StateStyles = new ObservableCollection<ClipStateStyleViewModel>();
            Update(settings);
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI
{
    using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;

    public partial class OperatorWindow
    {
        public OperatorWindow(OperatorWindowViewModelBase ow)
        {
            // InitializeComponent comes first so the window's XAML content exists before the view
            // model is attached.
            InitializeComponent();
            // The same object becomes both the binding source and _model, so bindings and the
            // handlers below act on one view model.
            DataContext = _model = ow;
            _model.RequestClose += CloseRequested;
            _model.EnsureFocusRequested += EnsureFocusChanged;
            // OnClosing runs on every close of the window, including one started by a RequestClose
            // from the view model.
            Closing += OnClosing;
        }
    }

    public partial class DashboardOperatorWindow
    {
        public DashboardOperatorWindow(OperatorWindowViewModelBase ow)
        {
            // Dashboard is an element defined in the XAML, so InitializeComponent must run before
            // its event is subscribed.
            InitializeComponent();
            // _ViewModel and the DataContext refer to the same view model.
            DataContext = _ViewModel = ow;
            ow.RequestClose += ViewModel_RequestClose_Event;
            // The remaining subscriptions tie the dashboard's compass preview, loading,
            // activation, deactivation, mouse entry and closing to this window's handlers.
            Dashboard.PreviewShowCompass += Dashboard_PreviewShowCompass;
            Loaded += WorkflowOverviewWindow_Loaded;
            Activated += DashboardOperatorWindow_OnActivated;
            Deactivated += DashboardOperatorWindow_OnDeactivated;
            MouseEnter += DashboardOperatorWindow_OnMouseEnter;
            Closing += On_IProcessLineViewModel_IsClosing;
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
    using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
    using Telerik.Windows.Controls;

    public partial class AuthenticationEventArgs
    {
        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public AuthenticationEventArgs() { }

        /// <summary>
        /// Carries who logged in, their group, which dialog source asked and whether the
        /// credentials came from a scan.
        /// </summary>
        public AuthenticationEventArgs(string username, OperatorGroups group, LoginDialogSources source, bool isScanned)
        {
            Username = username;
            Group = group;
            Source = source;
            IsScanned = isScanned;
        }
    }

    public partial class LayoutSettingsEventArgs
    {
        public LayoutSettingsEventArgs(LayoutSettingsBase settings) => Settings = settings;
    }

    public partial class RadGridViewActionsEventArgs
    {
        /// <summary>
        /// Carries the grid to act on and whether the action should apply to all views.
        /// </summary>
        public RadGridViewActionsEventArgs(RadGridView gridView, bool doForAllViews)
        {
            GridView = gridView;
            DoForAllViews = doForAllViews;
        }
    }

    public partial class SettingsSavedEventArgs
    {
        public SettingsSavedEventArgs(SettingsViewModel settings) => Settings = settings;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.Logic
{
    using DORLELIO.Cliptest.Base.DataTypes.Receiver;

    public partial class ScannerOperations
    {
        /// <summary>
        /// Each ScannerOperations owns one RS232Scanner built from the given setting and message
        /// configuration.
        /// </summary>
        public ScannerOperations(ScannerSetting setting, ScannerMessageConfiguration configuration) => scanner = new RS232Scanner(setting, configuration);
    }

    public partial class ReceiverOperations
    {
        /// <summary>
        /// Each ReceiverOperations owns one RS232Receiver built from the given setting.
        /// </summary>
        public ReceiverOperations(ReceiverSetting setting) => m_receiver = new RS232Receiver(setting);
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    // the operator view models encrypt and decrypt passwords as extensions of string
    internal static class PasswordExtensions
    {
        /// <summary>
        /// Forwards the text to Helper.Encrypt and returns its result unchanged.
        /// </summary>
        public static string Encrypt(this string text) => Base.Misc.Helper.Encrypt(text);
        /// <summary>
        /// Forwards the text to Helper.Decrypt and returns its result unchanged.
        /// </summary>
        public static string Decrypt(this string text) => Base.Misc.Helper.Decrypt(text);
    }

    public partial class ImageLayoutViewModel
    {
        /// <summary>
        /// Always returns the Default member of the LogDestination enum, read anew on each access.
        /// </summary>
        private static LogDestination LogDestination => Base.DataTypes.Enums.LogDestination.Default;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public partial class ChartConfigurationViewModel { public ChartConfigurationViewModel(ChartControlSettings configuration) => Update(configuration); }

    public partial class ImageConfigurationViewModel
    {
        public ImageConfigurationViewModel(ImageControlSettings configuration)
        {
            // The path command's handlers are named for opening settings; the command is bound as
            // SelectPathCommand.
            SelectPathCommand = new RelayCommand(OpenSettingsExecuted, OpenSettingsCanExecute);
            // Update runs after the command exists, so the configuration is applied to a fully
            // built view model.
            Update(configuration);
        }
    }

    public partial class ProgressConfigurationViewModel { public ProgressConfigurationViewModel(ProgressControlSettings configuration) => Update(configuration); }

    public partial class TextConfigurationViewModel { public TextConfigurationViewModel(TextControlSettings configuration) => Update(configuration); }

    public partial class WebConfigurationViewModel
    {
        public WebConfigurationViewModel(WebControlSettings configuration)
        {
            // The command is created before Update(configuration) applies the settings.
            SelectPathCommand = new RelayCommand(ExecuteSelectPath, CanExecuteSelectPath);
            Update(configuration);
        }
    }

    public abstract partial class DockConfigurationViewModelBase
    {
        // no panel setting is checked, so the dialog can always be confirmed
        protected DockConfigurationViewModelBase()
        {
            IsValid = true;
            // The two dialog commands are created in the base, so every derived dock configuration
            // dialog gets them without creating its own.
            PositiveButtonCommand = new RelayCommand(OnPositiveButton, CanExecutePositiveButton);
            NegativeButtonCommand = new RelayCommand(OnNegativeButton, CanExecuteNegativeButton);
        }
    }

    public partial class GridLayoutColumnViewModel
    {
        public GridLayoutColumnViewModel(GridLayoutColumnSetting column)
        {
            // The numeric width is wrapped with the single-argument DataGridLength constructor,
            // which treats it as a pixel width.
            Name = column.Name; IsVisible = column.IsVisible; Width = new System.Windows.Controls.DataGridLength(column.Width); FilterMin = column.FilterMin;
            // Filter, order and sort state are copied field by field, so later changes to column
            // do not reach this view model.
            FilterMax = column.FilterMax; FilterPattern = column.FilterPattern; Index = column.Index; SortIndex = column.SortIndex; IsSortedDescending = column.IsSortedDescending;
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ScanCodeSequenceViewModel
    {
        public ScanCodeSequenceViewModel()
        {
            // The collection exists before InitializeCommands, so the commands can refer to it.
            ScanCodeConfigurations = new ExtendedObservableCollection<ScanCodeConfigurationViewModel>();
            InitializeCommands();
        }
    }

    public partial class CounterSettingListViewModel
    {
        /// <summary>
        /// The list starts empty.
        /// </summary>
        public CounterSettingListViewModel() => CounterEvents = new System.Collections.ObjectModel.ObservableCollection<CounterSettingViewModel>();
    }

    public partial class AddOperatorDialogViewModel
    {
        public AddOperatorDialogViewModel()
        {
            // Both commands have can-execute handlers, which decide when the buttons are active.
            AffirmativeButtonCommand = new RelayCommand(ExecuteAffirmativeButtonCommand, CanExecuteAffirmativeButtonCommand);
            NegativeButtonCommand = new RelayCommand(ExecuteNegativeButtonCommand, CanExecuteNegativeButtonCommand);
        }
    }

    public partial class ChangePasswordDialogViewModel
    {
        public ChangePasswordDialogViewModel()
        {
            // The password fields are filled by the view's PasswordChanged handlers, not by
            // binding.
            AffirmativeButtonCommand = new RelayCommand(ExecuteAffirmative, CanExecuteAffirmative);
            NegativeButtonCommand = new RelayCommand(ExecuteNegative, CanExecuteNegative);
        }
    }

    public partial class RegexHelpDialogViewModel
    {
        /// <summary>
        /// The dialog has only an affirmative command.
        /// </summary>
        public RegexHelpDialogViewModel() => AffirmativeButtonCommand = new RelayCommand(OnExecuteAffirmativeButtonCommand, OnCanExecuteAffirmativeButtonCommand);
    }

    public partial class ConfirmLoginViewModel
    {
        public ConfirmLoginViewModel()
        {
            // Both commands have can-execute handlers, which decide when the buttons are active.
            PositiveButtonCommand = new RelayCommand(ExecutePositive, CanExecutePositive);
            NegativeButtonCommand = new RelayCommand(ExecuteNegative, CanExecuteNegative);
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MonitorIdentificationViewModel
    {
        public MonitorIdentificationViewModel(int monitorNumber)
        {
            // The number shown is the one passed in, matching the zero-based Number of the monitor
            // list.
            MonitorNumber = monitorNumber;
            CloseCommand = new RelayCommand(CancelCommandAction, CanCancelCommandAction);
        }
    }

    public partial class OperatorWindowViewModel
    {
        private string _title; // text put before the next scan's comment
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    public partial class MonitorIdentificationWindow
    {
        /// <summary>
        /// this() runs the parameterless constructor first, then the view model becomes the
        /// DataContext and its RequestClose is routed to OnCloseRequested.
        /// </summary>
        public MonitorIdentificationWindow(PageViewModelBase viewModel) : this()
        {
            DataContext = viewModel;
            viewModel.RequestClose += OnCloseRequested;
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class OperatorHeaderViewModel
    {
        /// <summary>
        /// Keeps the display settings the header reads from.
        /// </summary>
        public OperatorHeaderViewModel(DisplaySettingsViewModel display) => Display = display;
    }

    public partial class ExtendedOperatorHeaderViewModel
    {
        /// <summary>
        /// this() runs the parameterless constructor before Display is set.
        /// </summary>
        public ExtendedOperatorHeaderViewModel(DisplaySettingsViewModel display) : this() => Display = display;
    }

    public partial class HeaderInformationViewModel
    {
        /// <summary>
        /// The visibility is passed in as a Visibility value, not as a bool.
        /// </summary>
        public HeaderInformationViewModel(ExtendedOperatorHeaderViewModel dataContext, HeaderInformationType type, System.Windows.Visibility isVisible)
        {
            DataContext = dataContext;
            Type = type;
            IsVisible = isVisible;
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    // the image cache of the layouts (LayoutViewModelBase) is the one the dock reads and cleans
    public partial class ImageLayoutDockViewModel
    {
        /// <summary>
        /// Reads LayoutViewModelBase.CachePath on every access.
        /// </summary>
        private static string CachePath => LayoutViewModelBase.CachePath;

        /// <summary>
        /// Forwards to LayoutViewModelBase.CleanCache, so the dock and the layouts clean the same
        /// cache.
        /// </summary>
        private static void CleanCache() => LayoutViewModelBase.CleanCache();
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI
{
    public partial class OperatorWindowManager
    {
        // CloseOperatorWindows closes the windows before it returns
        public bool BusyClosing => false;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ReceiverSettingTestViewModel
    {
        public ReceiverSettingTestViewModel(ReceiverSettingViewModel settingViewModel)
        {
            // Keeps the receiver settings whose port the test opens.
            this.settingViewModel = settingViewModel;
            // Received data starts empty and grows while receiving runs.
            ReceivedData = new ExtendedObservableCollection<ClipStatus>();
            StartComPortTestCommand = new RelayCommand(BeginReceiving, CanBeginReceiving);
            // Starting and stopping are separate commands, each with a can-execute handler that
            // decides when it is allowed.
            StopComPortTestCommand = new RelayCommand(EndReceiving, CanEndReceiving);
        }
    }

    public partial class UserInteractionViewModel
    {
        private string ErrorMessage;

        /// <summary>
        /// The operator collection is kept by reference, so operators added to or removed from it
        /// later are visible here.
        /// </summary>
        public UserInteractionViewModel(ObservableCollection<OperatorSettingViewModel> operators, IEnumerable<CriticalEvent> criticalEvents, SettingsViewModel settings)
        {
            this.operators = operators;
            // A null list of critical events becomes an empty sequence, so Items below starts
            // empty instead of throwing.
            CriticalEvents = criticalEvents ?? Enumerable.Empty<CriticalEvent>();
            // Creates one item per critical event, in the order the events arrive.
            Items = new ObservableCollection<UserInteractionItemViewModel>(CriticalEvents.Select(ce => new UserInteractionItemViewModel(ce)));
            // SelectedItems starts empty and is kept in step with the grid by the view's
            // SelectionChanged handler.
            SelectedItems = new ObservableCollection<UserInteractionItemViewModel>();
            AddCommandToSelectionButtonCommand = new RelayCommand(AddCommandToSelection, CanAddCommandToSelection);
            AffirmativeButtonCommand = new RelayCommand(Affirmative, CanAffirmative);
            NegativeButtonCommand = new RelayCommand(Negative, CanNegative);
        }
    }

    /// <summary>
    /// The check reads the attribute of the assembly that holds this class. A missing attribute
    /// makes the comparison with true false, so such a build counts as not debug.
    /// </summary>
    internal static class Executing
    {
        // a debug build carries a DebuggableAttribute with JIT tracking enabled
        internal static bool ThisAssemblyIsInDebugMode =>
            typeof(Executing).Assembly.GetCustomAttribute<System.Diagnostics.DebuggableAttribute>()?.IsJITTrackingEnabled == true;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class InputDialogViewModel
    {
        // endLine: the scanner's escape sequence, which confirms the input when it arrives at its end
        public InputDialogViewModel(string question, bool isPassword, RequestActions action, string endLine)
        {
            // Stores what the dialog shows and whether the input is a password; the scanner's end
            // sequence is kept in _endLine for the input handling.
            Question = question;
            IsPassword = isPassword;
            Action = action;
            _endLine = endLine;
            PositiveButtonCommand = new RelayCommand(DoPositiveCommand, CanDoPositiveCommand);
            NegativeButtonCommand = new RelayCommand(DoNegativeCommand, CanDoNegativeCommand);
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public partial class DashboardViewModelBase
    {
        /// <summary>
        /// Leaves _id and _type at their defaults.
        /// </summary>
        protected DashboardViewModelBase() { }

        // a dashboard control keeps the id and type of the settings it is built from
        protected DashboardViewModelBase(DashboardControlSettingsBase settings)
        {
            // Reads settings.Id directly, so null settings throws here.
            _id = settings.Id;
            _type = settings.ControlType;
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

    public partial class ProgressViewModel
    {
        /// <summary>
        /// base(settings) stores the id and type first, then Update(settings) fills the rest.
        /// </summary>
        public ProgressViewModel(DashboardControlSettingsBase settings) : base(settings) => Update(settings);
    }

    public partial class TextViewModel
    {
        /// <summary>
        /// Display is set before Update(settings), so Update can already use the display settings.
        /// </summary>
        public TextViewModel(DashboardControlSettingsBase settings, DisplaySettingsViewModel display) : base(settings)
        {
            Display = display;
            Update(settings);
        }
    }

    public partial class ChartViewModel
    {
        /// <summary>
        /// Display is set before Update(settings), so Update can already use the display settings.
        /// </summary>
        public ChartViewModel(DashboardControlSettingsBase settings, DisplaySettingsViewModel display) : base(settings)
        {
            Display = display;
            Update(settings);
        }
    }

    public partial class ImageViewModel
    {
        /// <summary>
        /// base(settings) stores the id and type first, then Update(settings) fills the rest.
        /// </summary>
        public ImageViewModel(DashboardControlSettingsBase settings) : base(settings) => Update(settings);
    }

    public partial class WebViewModel
    {
        /// <summary>
        /// base(settings) stores the id and type first, then Update(settings) fills the rest.
        /// </summary>
        public WebViewModel(DashboardControlSettingsBase settings) : base(settings) => Update(settings);
    }

    public partial class ListLayoutDockViewModel
    {
        public ListLayoutDockViewModel(DashboardControlSettingsBase settings, Telerik.Windows.Data.ObservableItemCollection<ClipStatusViewModel> clips) : base(settings)
        {
            // The clip collection is the one passed in, not a copy, so clips added or removed by
            // its owner show here too.
            CurrentClips = clips;
            Update(settings);
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using DORLELIO.Cliptest.DataAccess;

    public partial class ImageLayoutDockViewModel
    {
        public ImageLayoutDockViewModel(DashboardControlSettingsBase settings) : base(settings)
        {
            ViewSettings = new ImageLayoutSettingsViewModel();
            // If settings is not an ImageLayoutControlSettings, the as cast yields null, and
            // Update receives null.
            ViewSettings.Update((settings as ImageLayoutControlSettings)?.Settings);
            // Starts with no clips; clips arrive through OnResponseReceived.
            CurrentClips = new ExtendedObservableCollection<ClipStatusViewModel>();
            Communication.ResponseReceived += OnResponseReceived;
            Communication.ExceptionOccured += OnExceptionOccured;
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ScanViewModel
    {
        public ScanViewModel(DashboardControlSettingsBase settings, ScannerSettingViewModel usbScanner, ScannerMessageConfiguration decoderConfiguration) : base(settings)
        {
            // Keeps the scanner view model and the decoder configuration passed in.
            UsbScanner = usbScanner;
            DecoderConfiguration = decoderConfiguration;
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.Controls
{
    public partial class GridViewHeaderMenu
    {
        /// <summary>
        /// The menu works on the grid passed in.
        /// </summary>
        public GridViewHeaderMenu(Telerik.Windows.Controls.RadGridView gridView) => radGridView = gridView;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

    // the dialog views that App.xaml's templates create; a PasswordBox cannot be bound, so it hands its text to the view model
    public partial class AboutDialogView { public AboutDialogView() => InitializeComponent(); }
    public partial class RegexHelpDialogView { public RegexHelpDialogView() => InitializeComponent(); }
    public partial class ConfirmPrintingDialogView { public ConfirmPrintingDialogView() => InitializeComponent(); }

    // the dashboard's panels, templated in App.xaml
    public partial class TextView { public TextView() => InitializeComponent(); }
    public partial class ImageView { public ImageView() => InitializeComponent(); }
    public partial class ProgressView { public ProgressView() => InitializeComponent(); }
    public partial class DebugModeView { public DebugModeView() => InitializeComponent(); }
    public partial class ScanView { public ScanView() => InitializeComponent(); }
    public partial class WebView { public WebView() { InitializeComponent(); Loaded += OnLoaded; } }
    public partial class ListLayoutDockView { public ListLayoutDockView() { InitializeComponent(); Loaded += OnLoaded; Unloaded += OnUnloaded; } }

    public partial class LoginDialogView
    {
        /// <summary>
        /// Loads the XAML first so pwdBox exists before its event is subscribed.
        /// </summary>
        public LoginDialogView()
        {
            InitializeComponent();
            // Each change copies the box's whole text into PasswordInput. If the DataContext is
            // not a LoginDialogViewModel when the change happens, that change is dropped.
            pwdBox.PasswordChanged += (s, e) => { if (DataContext is LoginDialogViewModel vm) vm.PasswordInput = pwdBox.Password; };
        }
    }

    public partial class InputDialogView
    {
        public InputDialogView()
        {
            InitializeComponent();
            // The password box writes to InputValue, the same property that holds the dialog's
            // input text.
            TbxPass.PasswordChanged += (s, e) => { if (DataContext is InputDialogViewModel vm) vm.InputValue = TbxPass.Password; };
        }
    }

    public partial class UserInteractionDialogView
    {
        public UserInteractionDialogView()
        {
            InitializeComponent();
            // Each change copies the box's whole text into Password; the change is dropped when
            // the DataContext is not a UserInteractionViewModel.
            pwdBox.PasswordChanged += (s, e) => { if (DataContext is UserInteractionViewModel vm) vm.Password = pwdBox.Password; };
            // Mirrors the grid's selection into SelectedItems, removals first, then additions.
            // Switching from item A to item B removes A and then adds B.
            ItemsGrid.SelectionChanged += (s, e) =>
            {
                if (DataContext is not UserInteractionViewModel vm) return;
                // foreach with a declared item type casts each removed or added item, so an item
                // that is not a UserInteractionItemViewModel throws InvalidCastException.
                foreach (UserInteractionItemViewModel item in e.RemovedItems) vm.SelectedItems.Remove(item);
                foreach (UserInteractionItemViewModel item in e.AddedItems) vm.SelectedItems.Add(item);
            };
        }
    }

    public partial class AddOperatorDialogView
    {
        public AddOperatorDialogView()
        {
            InitializeComponent();
            // Password and confirmation are copied separately on each change, so the view model
            // always holds the current text of both boxes.
            pwdBox.PasswordChanged += (s, e) => { if (DataContext is AddOperatorDialogViewModel vm) vm.PasswordInput = pwdBox.Password; };
            // A change is dropped when the DataContext is not an AddOperatorDialogViewModel.
            pwdConfirmBox.PasswordChanged += (s, e) => { if (DataContext is AddOperatorDialogViewModel vm) vm.PasswordConfirmation = pwdConfirmBox.Password; };
        }
    }

    public partial class ChangePasswordDialogView
    {
        public ChangePasswordDialogView()
        {
            InitializeComponent();
            // PART_TextBox is a password box whose whole text is copied into PasswordInput on each
            // change.
            PART_TextBox.PasswordChanged += (s, e) => { if (DataContext is ChangePasswordDialogViewModel vm) vm.PasswordInput = PART_TextBox.Password; };
            // The confirmation box is copied the same way into PasswordConfirmation.
            pwdConfirmBox.PasswordChanged += (s, e) => { if (DataContext is ChangePasswordDialogViewModel vm) vm.PasswordConfirmation = pwdConfirmBox.Password; };
        }
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    // the matrix views' code-behind has no constructor: nothing loaded their XAML
    public partial class MatrixLayoutView { public MatrixLayoutView() => InitializeComponent(); }

    public partial class ClipMatrixRowView { public ClipMatrixRowView() => InitializeComponent(); }

    public partial class ClipMatrixCellView { public ClipMatrixCellView() => InitializeComponent(); }
}
