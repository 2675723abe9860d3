/*
 * Exposes a Settings object to a WPF settings view as bindable properties, each of which reads and
 * writes a field of that object directly, so the instance given to the constructor is the one
 * being edited. Setters raise PropertyChanged for the edited property and SettingsChanged for
 * outside listeners. Four commands open Windows Forms folder or file dialogs and write the chosen
 * path back through the same setters, so a dialog pick notifies exactly like a typed edit. The
 * workflow section lives in a nested PftWorkflowSettingsViewModel that receives its part of the
 * settings on construction and on Update, and hands it back only when Save is called.
 */
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.ZALTATEC.Properties;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

using System.Windows.Input;
using DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow.SettingsControl;
using System.Windows.Forms;
using System.Xml.Schema;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Interface.ZALTATEC.SettingsControl
{
    /// <summary>  
    /// Interaction logic for ZALTATEC InterfaceUI  
    /// </summary>  
    public class SettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Shared reference to the edited settings; setters write into it at once, and Update swaps
        /// it for another instance. It is not null after construction because both assignments fall
        /// back to Settings.GetDefaults().
        /// </summary>
        private Settings _settings;
        /// <summary>
        /// Holds the workflow part separately; its edits stay in the nested view model until Save
        /// copies them back into _settings.
        /// </summary>
        private PftWorkflowSettingsViewModel _pftWorkflowSettings;
        /// <summary>
        /// Each command is a RelayCommand created in the constructor around one of the dialog
        /// handlers below.
        /// </summary>
        public ICommand SelectFolderDialogCommand { get; private set; }
        public ICommand SelectReportFolderDialogCommand { get; private set; }
        public ICommand SelectBoardInformationFolderDialogCommand { get; private set; }
        public ICommand SelectKitFileCommand { get; private set; }

        public string ModuleListPath
        {
            get
            {
                return _settings.PathToModulelist;
            }

            set
            {
                if (value != _settings.PathToModulelist)
                {
                    _settings.PathToModulelist = value;
                    NotifyPropertyChanged();
                }

                // Raised even when the value was unchanged, so setting "C:\a" twice gives one
                // PropertyChanged but two SettingsChanged events; the other setters except
                // BoardInformationPath follow the same pattern.
                NotifySettingsChanged();
            }
        }

        public string ReportFilePath
        {
            get
            {
                return _settings.PathForReport;
            }

            set
            {
                if (value != _settings.PathForReport)
                {
                    _settings.PathForReport = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public string BoardInformationPath
        {
            get
            {
                return _settings.PathForBoardInformation;
            }

            set
            {
                // Unlike the other setters, an equal value returns here, so setting the same path
                // again raises neither PropertyChanged nor SettingsChanged.
                if (value == _settings.PathForBoardInformation)
                {
                    return;
                }

                _settings.PathForBoardInformation = value;
                NotifyPropertyChanged();

                NotifySettingsChanged();
            }
        }

        public string ProjectName
        {
            get
            {
                return _settings.ProjectName;
            }

            set
            {
                if (value != _settings.ProjectName)
                {
                    _settings.ProjectName = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public PftWorkflowSettingsViewModel PftWorkflowSettings
        {
            get { return _pftWorkflowSettings; }
            set
            {
                if (value != _pftWorkflowSettings)
                {
                    _pftWorkflowSettings = value;
                    NotifyPropertyChanged();
                }

                // The constructor goes through this setter, so SettingsChanged is raised there
                // before any handler can be attached and has no effect.
                NotifySettingsChanged();
            }
        }

        public bool EnableReporting
        {
            get
            {
                return _settings.EnableReporting;
            }

            set
            {
                if (value != _settings.EnableReporting)
                {
                    _settings.EnableReporting = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public bool TolerateUnconfiguredClips
        {
            get
            {
                return _settings.TolerateUnconfiguredClips;
            }

            set
            {
                if (value != _settings.TolerateUnconfiguredClips)
                {
                    _settings.TolerateUnconfiguredClips = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public bool NoEmptytestIfCliptestFailed
        {
            get
            {
                return _settings.NoEmptytestIfCliptestFailed;
            }

            set
            {
                if (value != _settings.NoEmptytestIfCliptestFailed)
                {
                    _settings.NoEmptytestIfCliptestFailed = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public bool CountEmptytestsOnly
        {
            get
            {
                return _settings.CountEmptytestsOnly;
            }

            set
            {
                if (value != _settings.CountEmptytestsOnly)
                {
                    _settings.CountEmptytestsOnly = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public bool EnableBoardTypeValidation
        {
            get
            {
                return _settings.EnableBoardTypeValidation;
            }

            set
            {
                if (value != _settings.EnableBoardTypeValidation)
                {
                    _settings.EnableBoardTypeValidation = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public bool EnableRoutingTransmitters
        {
            get
            {
                return _settings.EnableRoutingTransmitters;
            }

            set
            {
                if (value != _settings.EnableRoutingTransmitters)
                {
                    _settings.EnableRoutingTransmitters = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public string PathToKitFile
        {
            get
            {
                return _settings.PathToKitMappingFile;
            }

            set
            {
                if (value != _settings.PathToKitMappingFile)
                {
                    _settings.PathToKitMappingFile = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        public bool EnableKitValidation
        {
            get
            {
                return _settings.EnableKitValidation;
            }

            set
            {
                if (value != _settings.EnableKitValidation)
                {
                    _settings.EnableKitValidation = value;
                    NotifyPropertyChanged();
                }

                NotifySettingsChanged();
            }
        }

        /// <summary>
        /// The event carries no detail about which value changed; handlers must read the properties
        /// or call Save to get the current state.
        /// </summary>
        public event EventHandler? SettingsChanged;
        public System.Windows.Controls.UserControl View { get; set; }

        void NotifySettingsChanged()
        {
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so setters pass nothing; Update
        /// passes string.Empty explicitly, which WPF treats as a change of every property.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _error;

        /// <summary>
        /// Implements IDataErrorInfo.Error, the object-level error text; the constructor sets it to
        /// string.Empty, which WPF treats as no error.
        /// </summary>
        public string Error
        {
            get => _error;
            set
            {
                if (value != _error)
                {
                    _error = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// WPF bindings with data-error validation query this indexer with a property name; a
        /// non-empty result marks that binding as invalid.
        /// </summary>
        public string this[string columnName] => validate(columnName);

        private string validate(string properyName)
        {
            var errorMessage = String.Empty;
            
            return errorMessage;
        }

        /// <summary>
        /// Excute handler for open folder browser dialog command
        /// </summary>
        /// <param name="parameter">Not used</param>
        private void SelectFolderDialogExecuteHandler(object parameter)
        {
            var openFolderDlg = new System.Windows.Forms.FolderBrowserDialog();
            openFolderDlg.ShowNewFolderButton = true;
            // Starting at the current value lets the user adjust the existing path instead of
            // browsing from the default location.
            openFolderDlg.SelectedPath = ModuleListPath;
            openFolderDlg.Description = Properties.Resources.SettingsDialogDescriptionModuleList;
            var result = openFolderDlg.ShowDialog();
            // Only OK writes back, and it goes through the property setter so both notifications
            // fire; cancelling leaves the setting untouched.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ModuleListPath = openFolderDlg.SelectedPath;
            }
        }

        private void SelectReportFolderDialogExecuteHandler(object parameter)
        {
            // Same flow as the module list dialog, but it reads and writes ReportFilePath.
            var openFolderDlg = new System.Windows.Forms.FolderBrowserDialog();
            openFolderDlg.ShowNewFolderButton = true;
            openFolderDlg.SelectedPath = ReportFilePath;
            openFolderDlg.Description = Properties.Resources.SettingsDialogDescriptionReportPath;
            var result = openFolderDlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                ReportFilePath = openFolderDlg.SelectedPath;
            }
        }

        private void SelectKitFileExecuteHandler(object parameter)
        {
            // The using block disposes the dialog on both the cancel return and the normal path;
            // unlike the folder dialogs, this one does not start from the current PathToKitFile.
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Title = "Select Kit Mapping File";
                // The filter is display text and pattern separated by '|', so only .csv files are
                // listed.
                fileDialog.Filter = "Csv files|*.csv";
                var result = fileDialog.ShowDialog();

                if (result != DialogResult.OK)
                {
                    return;
                }
                PathToKitFile = fileDialog.FileName;
            }
        }

        private void SelectBoardInformationFolderDialogCommandExecuteHandler(object parameter)
        {
            var openFolderDlg = new System.Windows.Forms.FolderBrowserDialog();
            openFolderDlg.ShowNewFolderButton = true;
            openFolderDlg.SelectedPath = BoardInformationPath;
            openFolderDlg.Description = Properties.Resources.SettingsDialogDescriptionBoardInformation;
            var result = openFolderDlg.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Writes through BoardInformationPath, whose setter does nothing when the
                // selection equals the current path.
                BoardInformationPath = openFolderDlg.SelectedPath;
            }
        }

        /// <summary>
        /// Constructor  
        /// </summary>  
        public SettingsViewModel(Settings settings)
        {
            // _error starts as null, so this assignment counts as a change and raises
            // PropertyChanged for Error before any view is bound.
            Error = string.Empty;
            SelectFolderDialogCommand = new RelayCommand(SelectFolderDialogExecuteHandler);
            SelectReportFolderDialogCommand = new RelayCommand(SelectReportFolderDialogExecuteHandler);
            SelectBoardInformationFolderDialogCommand = new RelayCommand(SelectBoardInformationFolderDialogCommandExecuteHandler);
            SelectKitFileCommand = new RelayCommand(SelectKitFileExecuteHandler);
            // Falls back to defaults so the next line can read PftWorkflowSettings even when null
            // is passed.
            _settings = settings ?? Settings.GetDefaults();
            // The nested view model is created only here; later Update calls reuse this instance
            // and push new data into it.
            PftWorkflowSettings = new PftWorkflowSettingsViewModel(_settings.PftWorkflowSettings);
            // Update receives the original argument, so a null argument is resolved to defaults a
            // second time and _settings ends up as that second instance.
            Update(settings);
        }

        /// <summary>
        /// Chains to the main constructor with a fresh defaults object, so this view model edits
        /// that private instance until Save returns it.
        /// </summary>
        public SettingsViewModel()
            : this(Settings.GetDefaults())
        {

        }

        public Settings Save()
        {
            // Pulls the nested edits back first, then returns the same Settings object the setters
            // have been mutating, so a caller holding the reference also sees later edits.
            _settings.PftWorkflowSettings = PftWorkflowSettings.Save();
            return _settings;
        }

        /// <summary>
        /// Replaces the whole settings object and pushes its workflow part into the existing nested
        /// view model. PropertyChanged is raised for all properties so bound views show the new
        /// values; no SettingsChanged is raised.
        /// </summary>
        public void Update(Settings settings)
        {
            try
            {
                // Replaced before the nested update, so if PftWorkflowSettings.Update throws,
                // _settings already holds the new object while the nested view model may still
                // hold older data.
                _settings = settings ?? Settings.GetDefaults();
                PftWorkflowSettings.Update(_settings.PftWorkflowSettings);
            }
            catch (Exception ex)
            {
                // Exceptions from the two steps above are logged here and not rethrown to the
                // caller.
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex);
            }

            // Runs after the catch as well, so bound views refresh even when the nested update
            // failed.
            NotifyPropertyChanged(string.Empty);
        }
    }
}
