/*
 * Holds the master-data import settings as bindable properties, and each setter raises change
 * notification only when the value really changes. Update copies a stored
 * ImportMasterDataConfiguration into these properties, and Save builds a new configuration from
 * the current values, so calling Update and then Save gives back the same settings.
 * SelectFolderDialog lets the user pick the master-data folder in a WinForms dialog that opens on
 * the current folder.
 */
using System.Windows.Forms;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DialogModels;
using DORLELIO.Cliptest.Base.GUI.Base;
using DORLELIO.Cliptest.Base.GUI.Commands;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Service.Common.Settings;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class ImportMasterDataConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// Folder the master data is imported from; string equality compares contents, so setting
        /// the same path again raises no PropertyChanged.
        /// </summary>
        public string MasterDataFolder
        {
            get { return _masterDataFolder; }
            set
            {
                if (value == _masterDataFolder)
                    return;

                _masterDataFolder = value;
                RaisePropertyChanged(nameof(MasterDataFolder));
            }
        }

        /// <summary>
        /// Each import flag follows the same pattern: the field is changed and PropertyChanged
        /// raised only when the new value differs from the stored one.
        /// </summary>
        public bool ImportVariants
        {
            get { return _importVariants; }
            set
            {
                if (value == _importVariants)
                    return;

                _importVariants = value;
                RaisePropertyChanged( nameof(ImportVariants) );
            }
        }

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
        /// Passed to and from the configuration as it is; nothing here checks the range, so zero or
        /// negative values are kept unchanged.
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

        public ICommand SelectFolderDialogCommand
        {
            get { return _selectFolderDialogCommand; }
            private set { _selectFolderDialogCommand = value; }
        }

        /// <summary>
        /// Opens a modal folder picker that starts at the current MasterDataFolder and offers a
        /// button to create a new folder.
        /// </summary>
        private void SelectFolderDialog(object obj)
        {
            var folderDialog = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                SelectedPath = MasterDataFolder,
                Description = MessagingManager.Messages.CommonMessagesSelectFolderDescription,
            };

            // If the dialog is cancelled or closed, the stored folder is left untouched.
            if (folderDialog.ShowDialog() != DialogResult.OK)
                return;

            // The path is set through the property, so bindings see the change only when a
            // different folder is chosen.
            MasterDataFolder = folderDialog.SelectedPath;
        }

        #region CommandImpl

        /// <summary>
        /// Each call returns a new configuration object, so later edits in this view model do not
        /// change a configuration that was already returned.
        /// </summary>
        public ImportMasterDataConfiguration Save()
        {
            return new ImportMasterDataConfiguration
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

        public void Update(ImportMasterDataConfiguration configuration)
        {
            // A null configuration is logged as an error to both the notification center and the
            // trace window, and all current values are kept.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, MessagingManager.Messages.CoreExceptionsExceptionConfigurationIsNull, LogDestination.NotifyCenter | LogDestination.TraceWindow);
                return;
            }

            // Each value goes through its property setter, so only the values that differ from the
            // current ones raise PropertyChanged.
            MasterDataFolder = configuration.MasterdataFolder;
            ImportVariants = configuration.ImportVariants;
            ImportCliplist = configuration.ImportCliplist;
            ImportPinStatus = configuration.ImportPinStatus;
            ImportCoordinates = configuration.ImportCoordinates;
            ImportModules = configuration.ImportModules;
            NumberBackupFiles = configuration.NumberBackupFiles;
        }


        #endregion
        #region PRIVATE MEMBERS

        private string _masterDataFolder;
        private bool _importVariants;
        private bool _importCliplist;
        private bool _importPinStatus;
        private bool _importCoordinates;
        private bool _importModules;
        private int _numberBackupFiles;

        private ICommand _selectFolderDialogCommand;

        #endregion
    }
}
