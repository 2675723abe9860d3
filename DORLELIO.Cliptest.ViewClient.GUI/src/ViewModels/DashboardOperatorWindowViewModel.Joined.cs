// Written for the build (missing from the first commit): the fields DashboardOperatorWindowViewModel's versions use under
// obfuscated names only (the ones with a readable twin point at the fields of DashboardOperatorWindowViewModel.cs).
using System.Windows;
using System.Windows.Input;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class DashboardOperatorWindowViewModel
    {
        /// <summary>
        /// The constructor assigns none of these flags, so a new window starts with every one of
        /// them false until something sets it.
        /// </summary>
        private bool _timeoutDisabled, _usbScannerEnabled, _paneHeaderVisible,
            _splittersEnabled, _isEditable, _windowTitleBarEnabled,
            _logoVisible, _useStaticBackgroundColor;
        /// <summary>
        /// The constructor leaves this unset, so it starts as Visibility.Visible, the enum's zero
        /// value.
        /// </summary>
        private Visibility _paneHeaderVisibility;
        /// <summary>
        /// The constructor gives each command a RelayCommand through its matching property, so none
        /// of them is in use before construction ends.
        /// </summary>
        private ICommand _saveContextCommand, _defaultContextCommand, _importContextCommand,
            _exportContextCommand, _clearContextCommand, _addControlContextCommand,
            _editFinishContextCommand, _toggleWindowTitleBarContextCommand, _configureControlContextCommand,
            _beautifySplittersCommand, _logoPositionCommand;
        private string _storedLayout; // stored docking layout (RestoreLayout on Open)
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class DashboardOperatorWindowViewModel
    {
        /// <summary>
        /// A null layout is accepted: the window then gets a fresh Guid as its id, no stored layout
        /// and an empty control list. With a layout whose DashboardControlSettings is null, the id
        /// and stored layout still come from the layout, and only the list falls back to empty.
        /// Either way _dashboardSettings is never null after construction.
        /// </summary>
        public DashboardOperatorWindowViewModel(string name, int screenNumber, DashboardLayoutSettings layout, SettingsViewModel settings)
        {
            Name = name;
            ScreenNumber = screenNumber;
            _partnerId = layout?.Id ?? Guid.NewGuid();
            _storedLayout = layout?.DashboardSettings;
            _dashboardSettings = layout?.DashboardControlSettings?.DashboardControlSettingsList ?? new List<DashboardControlSettingsBase>();
            SaveContextCommand = new RelayCommand(SaveContext);
            DefaultContextCommand = new RelayCommand(DefaultContext);
            ImportContextCommand = new RelayCommand(ImportContext);
            ExportContextCommand = new RelayCommand(ExportContext);
            ClearContextCommand = new RelayCommand(ClearContext);
            AddControlContextCommand = new RelayCommand(AddControlContext);
            EditFinishContextCommand = new RelayCommand(ToggleEditMode);
            ToggleWindowTitleBarContextCommand = new RelayCommand(ToggleWindowTitleBar);
            // This is the only command given a can-execute delegate, so CanConfigureControl
            // decides when it is enabled. The other commands are built without one.
            ConfigureControlContextCommand = new RelayCommand(ConfigureControl, CanConfigureControl);
            BeautifySplittersCommand = new RelayCommand(BeautifySplitters);
            LogoPositionCommand = new RelayCommand(ChangeLogoPosition);
        }

        // the control of each pane (InitializePanes puts it into a ContentControl)
        private IEnumerable<Operators.DashboardControls.IDockViewModel> GetAllDockViewModels() =>
            DashboardControl.Panes.Select(pane => (pane.Content as System.Windows.Controls.ContentControl)?.Content as Operators.DashboardControls.IDockViewModel);
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    // texts of the dashboard's log lines: the key, as LocalizeManager.GetTranslationKey answers
    internal static class Localize
    {
        /// <summary>
        /// The property answers its own name, so the log line carries the key itself. Because
        /// nameof is used, the string follows the property on a rename.
        /// </summary>
        internal static string Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter => nameof(Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter);
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    // texts of the dashboard's import dialog: the program's resources (FileFilterXmlFiles, SettingsImportFileDialogTitle)
    internal sealed class LanguageDictionary
    {
        internal static LanguageDictionary Current { get; } = new LanguageDictionary();

        /// <summary>
        /// Reads the entry for key in Resources.Culture and casts it to T through object. Only
        /// string or object work for T; another reference type throws InvalidCastException. A
        /// missing key gives null, which passes the cast for reference types.
        /// </summary>
        internal T Translate<T>(string key) => (T)(object)Resources.ResourceManager.GetString(key, Resources.Culture);
    }

    internal static class LanguageConstants
    {
        /// <summary>
        /// These constants are property names of Resources, which are also their resource keys.
        /// Translate&lt;string&gt;(SelectImportExport) therefore reads the same entry as
        /// Resources.SettingsImportFileDialogTitle.
        /// </summary>
        internal const string SelectImportExport = nameof(Resources.SettingsImportFileDialogTitle);
        internal const string XMLFilter = nameof(Resources.FileFilterXmlFiles);
    }
}
