/*
 * Presents the master-data import settings for editing: a folder path, five import switches and a
 * backup-file count. Update, called from the constructor that takes a configuration, pushes each
 * stored value through its property setter so bindings are notified. Save copies the current
 * values into a new ImportMasterDataConfiguration. The folder path can also be picked with
 * SelectFolderDialogCommand, which opens a folder browser at the current path and writes the
 * choice back through MasterDataFolder.
 */
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ImportMasterDataConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        /// <summary>
        /// The backing fields mirror the configuration's properties one to one. They are assigned
        /// only inside the property setters below, so every change raises PropertyChanged.
        /// </summary>
        private string _masterDataFolder;
        private bool _importVariants;
        private bool _importCliplist;
        private bool _importPinStatus;
        private bool _importCoordinates;
        private bool _importModules;
        private int _numberBackupFiles;
        #endregion

        #region Properties
        /// <summary>
        /// Path to folder with Masterdata
        /// </summary>
        public string MasterDataFolder
        {
            get
            {
                return _masterDataFolder;
            }
            set
            {
                // A repeated value returns early with no notification; the boolean and integer
                // setters below follow the same rule.
                if (value == _masterDataFolder)
                    return;
                
                _masterDataFolder = value;
                RaisePropertyChanged(nameof(MasterDataFolder));
            }
        }
        /// <summary>
        /// Whether the module will import variants XML data
        /// </summary>
        public bool ImportVariants
        {
            get { return _importVariants; }
            set 
            { 
                if (value == _importVariants)
                    return;
                
                _importVariants = value;
                RaisePropertyChanged(nameof(ImportVariants));
            }
        }
        /// <summary>
        /// Whether the module will import cliplist XML data
        /// </summary>
        public bool ImportCliplist
        {
            get { return _importCliplist; }
            set 
            { 
                if (value == _importCliplist)
                    return;
                
                _importCliplist = value;
                RaisePropertyChanged(nameof(ImportCliplist));
            }
        }
        /// <summary>
        /// Whether the module will import pin status XML data
        /// </summary>
        public bool ImportPinStatus
        {
            get { return _importPinStatus; }
            set
            {
                if (value == _importPinStatus)
                    return;
                
                _importPinStatus = value;
                RaisePropertyChanged(nameof(ImportPinStatus));
            }
        }
        /// <summary>
        /// Whether the module will import coordinates XML data
        /// </summary>
        public bool ImportCoordinates
        {
            get { return _importCoordinates; }
            set
            {
                if (value == _importCoordinates)
                    return;
                
                _importCoordinates = value;
                RaisePropertyChanged(nameof(ImportCoordinates));
            }
        }
        /// <summary>
        /// Whether the module will import modules XML data
        /// </summary>
        public bool ImportModules
        {
            get { return _importModules; }
            set
            {
                if (value == _importModules)
                    return;
                
                _importModules = value;
                RaisePropertyChanged(nameof(ImportModules));
            }
        }
        /// <summary>
        /// Number of backup files to be kept.
        /// </summary>
        public int NumberBackupFiles
        {
            get { return _numberBackupFiles; }
            set 
            {
                if (value == _numberBackupFiles)
                    return;
                
                _numberBackupFiles = value;
                RaisePropertyChanged(nameof(NumberBackupFiles));
            }
        }

        /// <summary>
        /// The setter is private: the constructor assigns the command once, and callers only read
        /// it.
        /// </summary>
        public ICommand SelectFolderDialogCommand { get; private set; }

        private void SelectFolderDialogExecuteHandler(object parameter)
        {
            // A new dialog is created on each run, so only the path it is given below carries over
            // between runs.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowNewFolderButton = true;
            // Opening the browser at the current folder lets the user start from the path already
            // configured.
            dialog.SelectedPath = MasterDataFolder;
            dialog.Description = "Select the folder with Master Data";
            var result = dialog.ShowDialog();
            // Any result other than OK, such as cancelling, leaves MasterDataFolder unchanged.
            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            // Assigning through the property rather than the field raises PropertyChanged, so the
            // bound text updates.
            MasterDataFolder = dialog.SelectedPath;
        }

        #endregion //Properties

        #region Constructors

        public ImportMasterDataConfigurationViewModel() : base()
        {
            // The command is created in the parameterless constructor so that the constructor
            // taking a configuration, which chains here, gets it too.
            SelectFolderDialogCommand = new RelayCommand(SelectFolderDialogExecuteHandler);
        }

        public ImportMasterDataConfigurationViewModel(ImportMasterDataConfiguration configuration) : this()
        {
            Update(configuration);
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Builds and returns view configuration
        /// </summary>
        /// <returns></returns>
        public ImportMasterDataConfiguration Save()
        {
            // The names differ: the view model's MasterDataFolder is written to the
            // configuration's MasterdataFolder. Id and Name are not assigned here.
            return new ImportMasterDataConfiguration()
            {
                MasterdataFolder = MasterDataFolder,
                ImportVariants = ImportVariants,
                ImportCliplist = ImportCliplist,
                ImportPinStatus = ImportPinStatus,
                ImportCoordinates = ImportCoordinates,
                ImportModules = ImportModules,
                NumberBackupFiles = NumberBackupFiles
            };
        }

        /// <summary>
        /// Updates the view with loaded values
        /// </summary>
        /// <param name="configuration"></param>
        public void Update(ImportMasterDataConfiguration configuration)
        {
            // A null configuration is logged to file, and every property keeps its current value.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update ImportMasterDataConfigurationViewModel. configuration is null", LogDestination.FILE);
                return;
            }

            // Each assignment goes through a setter. For example, loading ImportVariants = true
            // over false raises one PropertyChanged for ImportVariants, while unchanged values
            // raise none.
            MasterDataFolder = configuration.MasterdataFolder;
            ImportVariants = configuration.ImportVariants;
            ImportCliplist = configuration.ImportCliplist;
            ImportPinStatus = configuration.ImportPinStatus;
            ImportCoordinates = configuration.ImportCoordinates;
            ImportModules = configuration.ImportModules;
            NumberBackupFiles = configuration.NumberBackupFiles;
        }


        #endregion //Methods
    }
}
