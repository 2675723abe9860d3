using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;

using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    /// <summary>
    /// Class with all general settings
    /// </summary>
    public partial class GeneralSettingsViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private fields

        private LogDebugSettingsViewModel logDebug;
        private int clientCommunicationDelayMs;
        private string backupDirectory;
        private string updateDirectory;
        private int clipStatusLogPurgeDuration;
        private bool isValid;
        private bool csvExportPathIsValid;
        private bool backupDirectoryIsValid;
        private int wcfTcpPort;
        private int wcfHttpPort;
        private bool disableWcfHttp;
        private int clientInterfacePort;
        private bool disableClientInterface;
        private BoardFilterConfiguration boardFilterConfiguration;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the log debug.
        /// </summary>
        /// <value>
        /// The log debug.
        /// </value>
        public LogDebugSettingsViewModel LogDebug
        {
            get
            {
                return logDebug;
            }
            set
            {
                if (value == logDebug)
                {
                    return;
                }

                logDebug = value;
                RaisePropertyChanged("LogDebug");
            }
        }

        /// <summary>
        /// Gets or sets the client communication delay ms.
        /// </summary>
        /// <value>
        /// The client communication delay ms.
        /// </value>
        public int ClientCommunicationDelayMs
        {
            get
            {
                return clientCommunicationDelayMs;
            }
            set
            {
                // Check value change
                if (value == this.clientCommunicationDelayMs)
                {
                    return;
                }

                this.clientCommunicationDelayMs = value;
                RaisePropertyChanged("ClientCommunicationDelayMs");
                // SettingsChanged is only raised when the value really differs, because of the
                // early return above. Calling Update with a config whose values differ from the
                // current ones also marks the settings as changed.
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the database backup directory.
        /// </summary>
        /// <value>
        /// The database backup directory.
        /// </value>
        public string BackupDirectory
        {
            get
            {
                return backupDirectory;
            }

            set
            {
                // String equality compares text, so assigning the same path again raises no
                // notification and does not mark the settings as changed.
                if (value == backupDirectory)
                {
                    return;
                }

                backupDirectory = value;
                RaisePropertyChanged("BackupDirectory");
                // This also sets SettingsChanged when the path comes from Update or from the
                // folder picker, not only from typing.
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the update directory.
        /// </summary>
        /// <value>
        /// The update directory.
        /// </value>
        public string UpdateDirectory
        {
            get
            {
                return this.updateDirectory;
            }

            set
            {
                if (value == updateDirectory)
                {
                    return;
                }

                updateDirectory = value;
                RaisePropertyChanged("UpdateDirectory");
                // This also sets SettingsChanged when the path comes from Update or from the
                // folder picker.
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the clip status log purge duration.
        /// </summary>
        /// <value>
        /// The clip status log purge duration
        /// </value>
        public int ClipStatusLogPurgeDuration
        {
            get
            {
                return clipStatusLogPurgeDuration;
            }

            set
            {
                // Check value change
                if (value == this.clipStatusLogPurgeDuration)
                {
                    return;
                }

                this.clipStatusLogPurgeDuration = value;
                // Unlike the directory and delay setters, a change here does not set
                // SettingsChanged.
                RaisePropertyChanged("ClipStatusLogPurgeDuration");
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <value>
        /// An error message indicating what is wrong with this object.
        /// </value>
        public string Error
        {
            // Errors are only reported per property through the indexer. This object-level error
            // is always empty.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get
            {
                return isValid;
            }

            set
            {
                if (value == this.isValid)
                {
                    return;
                }

                this.isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Gets a value indicating whether CSV export path is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if CSV export path is valid; otherwise, <c>false</c>.
        /// </value>
        public bool CSVExportPathIsValid
        {
            get
            {
                return csvExportPathIsValid;
            }

            set
            {
                if (value == this.csvExportPathIsValid)
                {
                    return;
                }

                this.csvExportPathIsValid = value;
                RaisePropertyChanged("CSVExportPathIsValid");
            }
        }

        /// <summary>
        /// Gets a value indicating whether backup path is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if backup path is valid; otherwise, <c>false</c>.
        /// </value>
        public bool BackupDirectoryIsValid
        {
            get
            {
                return backupDirectoryIsValid;
            }

            set
            {
                if (value == backupDirectoryIsValid)
                {
                    return;
                }

                backupDirectoryIsValid = value;
                RaisePropertyChanged("BackupDirectoryIsValid");
            }
        }

        /// <summary>
        /// Gets or sets the WCF TCP port.
        /// </summary>
        /// <value>
        /// The WCF TCP port.
        /// </value>
        public int WcfTcpPort
        {
            get
            {
                return wcfTcpPort;
            }
            set
            {
                // Check value change
                if (value == this.wcfTcpPort)
                {
                    return;
                }

                this.wcfTcpPort = value;
                // A change here does not set SettingsChanged.
                RaisePropertyChanged("WcfTcpPort");
            }
        }

        /// <summary>
        /// Gets or sets the WCF HTTP port.
        /// </summary>
        /// <value>
        /// The WCF HTTP port.
        /// </value>
        public int WcfHttpPort
        {
            get
            {
                return wcfHttpPort;
            }
            set
            {
                // Check value change
                if (value == this.wcfHttpPort)
                {
                    return;
                }

                this.wcfHttpPort = value;
                RaisePropertyChanged("WcfHttpPort");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GeneralSettingsViewModel"/> should disable WCF HTTP service (true) or not (false).
        /// </summary>
        /// <value>
        ///   <c>true</c> if HTTP port is disabled; otherwise, <c>false</c>.
        /// </value>
        public bool DisableWcfHttp
        {
            get
            {
                return disableWcfHttp;
            }
            set
            {
                // Check value change
                if (value == this.disableWcfHttp)
                {
                    return;
                }

                this.disableWcfHttp = value;
                RaisePropertyChanged("DisableWcfHttp");
            }
        }

        /// <summary>
        /// Gets or sets the client interface port.
        /// </summary>
        /// <value>
        /// The client interface port.
        /// </value>
        public int ClientInterfacePort
        {
            get
            {
                return clientInterfacePort;
            }
            set
            {
                // Check value change
                if (value == this.clientInterfacePort)
                {
                    return;
                }

                this.clientInterfacePort = value;
                // A change here does not set SettingsChanged. OpenWebApplication reads this value
                // directly.
                RaisePropertyChanged("ClientInterfacePort");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GeneralSettingsViewModel"/> should disable client interface (true) or not (false).
        /// </summary>
        /// <value>
        ///   <c>true</c> if client interface is disabled; otherwise, <c>false</c>.
        /// </value>
        public bool DisableClientInterface
        {
            get
            {
                return disableClientInterface;
            }
            set
            {
                // Check value change
                if (value == this.disableClientInterface)
                {
                    return;
                }

                this.disableClientInterface = value;
                RaisePropertyChanged("DisableClientInterface");
            }
        }

        /// <summary>
        /// Gets or sets the board filter configuration.
        /// </summary>
        /// <value>
        /// The board filter configuration.
        /// </value>
        public BoardFilterConfiguration BoardFilterConfiguration
        {
            get
            {
                return boardFilterConfiguration;
            }
            set
            {
                // Check value change
                if (value == this.boardFilterConfiguration)
                {
                    return;
                }

                this.boardFilterConfiguration = value;
                RaisePropertyChanged("BoardFilterConfiguration");
            }
        }

        /// <summary>
        /// Determines whether the update directory can be selected
        /// </summary>
        /// <param name="arg">The selected item.</param>
        /// <returns>true</returns>
        private bool CanSelectUpdateDirectory(object arg)
        {
            // Always true, so the update folder command is never disabled.
            return true;
        }

        /// <summary>
        /// Determines whether the backup directory can be selected
        /// </summary>
        /// <param name="arg">The selected item.</param>
        /// <returns>true</returns>
        private bool CanSelectBackupDirectory(object arg)
        {
            // Always true, so the backup folder command is never disabled.
            return true;
        }

        /// <summary>
        /// Validates the specified column name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>Validation string</returns>
        private string Validate(string columnName)
        {
            // An empty string is the IDataErrorInfo signal for no error, so every column except
            // BackupDirectory always reports as valid.
            string errorString = string.Empty;

            // The indexer calls this once per bound property name. Only a query for
            // "BackupDirectory" re-runs the disk check. Every other column reuses the last stored
            // BackupDirectoryIsValid but still recomputes IsValid below, which is true only when
            // both CSVExportPathIsValid and BackupDirectoryIsValid are true.
            if (columnName == "BackupDirectory")
            {
                // The out parameter overwrites errorString, so the message returned for this
                // column is the resource text when the directory is missing and empty otherwise.
                BackupDirectoryIsValid = this.CheckBackupDirectoryIsValid(out errorString);
            }

            // Checks whether the settings are valid
            IsValid = CSVExportPathIsValid && this.BackupDirectoryIsValid;

            return errorString;
        }

        /// <summary>
        /// Checks whether the backup directory is valid
        /// </summary>
        /// <param name="errorString">Returns validation error string</param>
        /// <returns>True when settings are valid</returns>
        private bool CheckBackupDirectoryIsValid(out string errorString)
        {
            errorString = string.Empty;

            // Directory does not exist - Set an error and return false
            if (!Directory.Exists(BackupDirectory))
            {
                errorString = Properties.Resources.SettingsGeneralBackupErrorDirectoryNotFound;
                return false;
            }

            return true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves this general settings to the specified configuration.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public void Save(AppConfigService config)
        {
            config.DisableClientInterface = DisableClientInterface;
            // Save requires both config and LogDebug to be non-null. LogDebug.Save() produces the
            // value stored in the config.
            config.LogDebug = LogDebug.Save();
            config.BackupDirectory = BackupDirectory;
            config.UpdateDirectory = UpdateDirectory;
            config.ClipStatusLogPurgeDuration = ClipStatusLogPurgeDuration;
            config.ClientCommunicationDelayMs = ClientCommunicationDelayMs;
            config.WcfTcpPort = WcfTcpPort;
            config.WcfHttpPort = WcfHttpPort;
            config.ClientInterfacePort = ClientInterfacePort;
            config.DisableWcfHttp = DisableWcfHttp;
            // The same BoardFilterConfiguration instance is handed to the config, so later edits
            // to it through either reference are visible to both.
            config.BoardFilterConfiguration = BoardFilterConfiguration;
        }

        /// <summary>
        /// Updates this general settings from the specified configuration.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public void Update(AppConfigService config)
        {
            // A null config leaves every current value untouched instead of resetting them.
            if (config == null)
            {
                return;
            }

            DisableClientInterface = config.DisableClientInterface;
            // LogDebug is updated in place rather than replaced, so it must already be set before
            // Update is called. Otherwise this line throws NullReferenceException.
            LogDebug.Update(config.LogDebug);
            // These assignments go through the property setters, so each changed value raises
            // PropertyChanged, and the directory and delay setters also set SettingsChanged.
            BackupDirectory = config.BackupDirectory;
            UpdateDirectory = config.UpdateDirectory;
            ClipStatusLogPurgeDuration = config.ClipStatusLogPurgeDuration;
            ClientCommunicationDelayMs = config.ClientCommunicationDelayMs;
            WcfTcpPort = config.WcfTcpPort;
            WcfHttpPort = config.WcfHttpPort;
            DisableWcfHttp = config.DisableWcfHttp;
            ClientInterfacePort = config.ClientInterfacePort;
            // The config's BoardFilterConfiguration instance is stored directly, so this view
            // model and the config share it.
            BoardFilterConfiguration = config.BoardFilterConfiguration;
        }

        #endregion
        #region Public commands

        /// <summary>
        /// Gets the select update directory command.
        /// </summary>
        /// <value>
        /// The select update directory command.
        /// </value>
        public ICommand SelectUpdateDirectoryCommand { get; private set; }

        /// <summary>
        /// Opens a folder browser dialog for selecting a new update directory
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        private void SelectUpdateDirectory(object selectedItem)
        {
            // Open a folder browser dialog
            FolderBrowserDialog dialog = new()
            {
                ShowNewFolderButton = true,
            };

            // Only an OK result applies the chosen path. Cancel or closing the dialog keeps the
            // current UpdateDirectory.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // This goes through the setter, so a new path raises PropertyChanged and marks the
                // settings as changed.
                UpdateDirectory = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Gets the select backup directory command.
        /// </summary>
        /// <value>
        /// The select backup directory command.
        /// </value>
        public ICommand SelectBackupDirectoryCommand { get; private set; }

        /// <summary>
        /// Opens a folder browser dialog for selecting a new backup directory
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        private void SelectBackupDirectory(object selectedItem)
        {
            // Open a folder browser dialog
            FolderBrowserDialog dialog = new()
            {
                ShowNewFolderButton = true,
            };

            // Only an OK result applies the chosen path. Cancel keeps the current BackupDirectory.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // This goes through the setter, so the new path raises PropertyChanged and marks
                // the settings as changed. Its existence is checked the next time the indexer is
                // queried for "BackupDirectory".
                BackupDirectory = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Gets the open web application command.
        /// </summary>
        /// <value>
        /// The open web application command.
        /// </value>
        public ICommand OpenWebApplicationCommand { get; private set; }

        /// <summary>
        /// Opens a web application
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        private void OpenWebApplication(object selectedItem)
        {
            string link;

            link = $"http://localhost:{ClientInterfacePort}";

            // The URL is passed as the command-line argument of the executable. Because
            // UseShellExecute defaults to false on .NET 8, the executable name is resolved as a
            // file path and not through the shell. CreateNoWindow only suppresses a console window
            // for that process.
            Process.Start(new ProcessStartInfo("lanrevel.CliptestWebApplication.exe", link) { CreateNoWindow = true });
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        public string this[string columnName]
        {
            // WPF binding with data-error validation reads this indexer with the property name. A
            // validation pass therefore also updates BackupDirectoryIsValid and IsValid as a side
            // effect.
            get { return Validate(columnName); }
        }

        #endregion
    }
}
