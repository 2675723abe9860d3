/*
 * Backs a settings page where six import folder paths are edited, browsed for, validated and
 * converted to and from an ImportFoldersConfig. Update copies a config into the properties and
 * validates every folder, Save builds a fresh config from the current values, and the
 * IDataErrorInfo indexer validates one folder on request. Each folder has a path and a validity
 * flag; IsOneFieldValid refreshes one flag and then recomputes IsValid from all six, so the flags
 * of folders not being checked keep their last result. Changing any path or the individual-paths
 * switch sets the shared static SettingsViewModel.SettingsChanged flag. A command can also write
 * three empty CSV tables into the masterdata folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Windows.Input;

using DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.MasterData.GUI.Properties;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    ///   Class containing the settings view model.
    /// </summary>
    public class ImportFoldersSettingsViewModel : PageViewModelBase, IDataErrorInfo
    {
        #region Fields
        /// <summary>
        /// Aggregate of the six per-folder flags, recomputed at the end of every IsOneFieldValid
        /// call.
        /// </summary>
        private bool isValid;

        /// <summary>
        /// Each path field is paired with a flag holding the outcome of its most recent check in
        /// IsOneFieldValid; the flag is not touched when the path changes, only when that check
        /// runs.
        /// </summary>
        private string cliplistFolder;
        private bool cliplistFolderIsValid;

        private string coordinatesFolder;
        private bool coordinatesFolderIsValid;

        private string pinStatusFolder;
        private bool pinStatusFolderIsValid;

        private string variantsFolder;
        private bool variantsFolderIsValid;

        private string modulesFolder;
        private bool modulesFolderIsValid;

        /// <summary>
        /// Checked for existence like the other paths but left out of the comparison in
        /// AreAllFoldersUnique.
        /// </summary>
        private string masterdataFolder;
        private bool masterdataFolderIsValid;

        /// <summary>
        /// Carried through Update and Save but not consulted by any validation here.
        /// </summary>
        private bool useIndividualPaths;

        private ICommand selectFolderCommand;
        private ICommand createEmptyFilesCommand;
        #endregion

        /// <summary>
        /// Only the commands are set up here; all paths stay null and every flag, IsValid included,
        /// stays false until Update or the indexer runs.
        /// </summary>
        public ImportFoldersSettingsViewModel()
        {
            // Always executable; which folder to browse for is chosen by the string command
            // parameter.
            SelectFolderDialogCommand = new RelayCommand(ImportFolderDialog);
            // Enabled only while the masterdata path names an existing directory.
            CreateEmptyFilesCommand = new RelayCommand(CreateEmptyFiles, CanActivateDBIntegration);
        }

        #region Properties
        /// <summary>
        ///   Gets or sets the current validity of the settings.
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
            set
            {
                // IsOneFieldValid first sets this to true and then to the aggregate, so a value
                // that stays false across a check still raises two notifications.
                if (this.isValid != value)
                {
                    this.isValid = value;
                    this.RaisePropertyChanged(() => this.IsValid);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the Cliplist folder path used.
        /// </summary>
        public string CliplistFolder
        {
            get { return this.cliplistFolder; }
            set
            {
                // String inequality here is ordinal, so a change only in letter case counts as a
                // change and marks the settings as modified.
                if (this.cliplistFolder != value)
                {
                    this.cliplistFolder = value;
                    this.RaisePropertyChanged(() => this.CliplistFolder);
                    // Static flag shared with SettingsViewModel; it is also set by Update whenever
                    // a loaded value differs from the current one.
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        ///   Gets or sets the current validity of the Cliplist folder path.
        /// </summary>
        public bool CliplistFolderIsValid
        {
            get { return this.cliplistFolderIsValid; }
            set
            {
                // Written only by IsOneFieldValid; it does not touch SettingsChanged, so
                // revalidating alone never marks the settings as modified.
                if (this.cliplistFolderIsValid != value)
                {
                    this.cliplistFolderIsValid = value;
                    this.RaisePropertyChanged(() => this.CliplistFolderIsValid);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the Coordinates folder path used.
        /// </summary>
        public string CoordinatesFolder
        {
            get { return this.coordinatesFolder; }
            set
            {
                if (this.coordinatesFolder != value)
                {
                    this.coordinatesFolder = value;
                    this.RaisePropertyChanged(() => this.CoordinatesFolder);
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        ///   Gets or sets the current validity of the Coordinates folder path.
        /// </summary>
        public bool CoordinatesFolderIsValid
        {
            get { return this.coordinatesFolderIsValid; }
            set
            {
                if (this.coordinatesFolderIsValid != value)
                {
                    this.coordinatesFolderIsValid = value;
                    this.RaisePropertyChanged(() => this.CoordinatesFolderIsValid);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the Pineditor PinStatus folder path used.
        /// </summary>
        public string PinStatusFolder
        {
            get { return this.pinStatusFolder; }
            set
            {
                if (this.pinStatusFolder != value)
                {
                    this.pinStatusFolder = value;
                    this.RaisePropertyChanged(() => this.PinStatusFolder);
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        ///   Gets or sets the current validity of the Pineditor PinStatus folder path.
        /// </summary>
        public bool PinStatusFolderIsValid
        {
            get { return this.pinStatusFolderIsValid; }
            set
            {
                if (this.pinStatusFolderIsValid != value)
                {
                    this.pinStatusFolderIsValid = value;
                    this.RaisePropertyChanged(() => this.PinStatusFolderIsValid);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the Variants folder path used.
        /// </summary>
        public string VariantsFolder
        {
            get { return this.variantsFolder; }
            set
            {
                if (this.variantsFolder != value)
                {
                    this.variantsFolder = value;
                    this.RaisePropertyChanged(() => this.VariantsFolder);
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        ///   Gets or sets the current validity of the Variants folder path.
        /// </summary>
        public bool VariantsFolderIsValid
        {
            get { return this.variantsFolderIsValid; }
            set
            {
                if (this.variantsFolderIsValid != value)
                {
                    this.variantsFolderIsValid = value;
                    this.RaisePropertyChanged(() => this.VariantsFolderIsValid);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the Modules folder path used.
        /// </summary>
        public string ModulesFolder
        {
            get { return this.modulesFolder; }
            set
            {
                if (this.modulesFolder != value)
                {
                    this.modulesFolder = value;
                    this.RaisePropertyChanged(() => this.ModulesFolder);
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        ///   Gets or sets the current validity of the Modules folder path.
        /// </summary>
        public bool ModulesFolderIsValid
        {
            get { return this.modulesFolderIsValid; }
            set
            {
                if (this.modulesFolderIsValid != value)
                {
                    this.modulesFolderIsValid = value;
                    this.RaisePropertyChanged(() => this.ModulesFolderIsValid);
                }
            }
        }

        /// <summary>
        ///   Gets or sets the Masterdata folder path used.
        /// </summary>
        public string MasterdataFolder
        {
            get { return this.masterdataFolder; }
            set
            {
                if (this.masterdataFolder != value)
                {
                    this.masterdataFolder = value;
                    this.RaisePropertyChanged(() => this.MasterdataFolder);
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        ///   Gets or sets the current validity of the Masterdata folder path.
        /// </summary>
        public bool MasterdataFolderIsValid
        {
            get { return this.masterdataFolderIsValid; }
            set
            {
                if (this.masterdataFolderIsValid != value)
                {
                    this.masterdataFolderIsValid = value;
                    this.RaisePropertyChanged(() => this.MasterdataFolderIsValid);
                }
            }
        }

        /// <summary>
        ///   Gets or sets whether the individual paths should be shown.
        /// </summary>
        public bool UseIndividualPaths
        {
            get { return this.useIndividualPaths; }
            set
            {
                if (this.useIndividualPaths != value)
                {
                    this.useIndividualPaths = value;
                    this.RaisePropertyChanged(() => this.UseIndividualPaths);
                    // The switch counts as a setting change although validation ignores it.
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        ///   Gets the settings error.
        /// </summary>
        public string Error => Resources.SettingsServiceURIError;

        /// <summary>
        /// The private setter means the command is fixed once the constructor has assigned it.
        /// </summary>
        public ICommand SelectFolderDialogCommand
        {
            get { return this.selectFolderCommand; }
            private set { this.selectFolderCommand = value; }
        }

        /// <summary>
        /// Shows a folder picker preset to the current path of the folder named by the parameter
        /// and, on OK, writes the chosen path back through that property's setter. The setter does
        /// not revalidate; the matching validity flag changes only when IsOneFieldValid next runs
        /// for that name.
        /// </summary>
        private void ImportFolderDialog(object obj)
        {
            // A null or non-string parameter becomes null and falls through to the default cases
            // of both switches.
            var param = obj as string;

            var folderDialog = new FolderBrowserDialog() { ShowNewFolderButton = true };

            switch (param)
            {
                case "CliplistFolder":
                    folderDialog.SelectedPath = this.CliplistFolder;
                    folderDialog.Description = Resources.SettingsDialogDescriptionCliplist;
                    break;
                case "CoordinatesFolder":
                    folderDialog.SelectedPath = this.CoordinatesFolder;
                    folderDialog.Description = Resources.SettingsDialogDescriptionCoordinates;
                    break;
                case "PinStatusFolder":
                    folderDialog.SelectedPath = this.PinStatusFolder;
                    folderDialog.Description = Resources.SettingsDialogDescriptionPinStatus;
                    break;
                case "VariantsFolder":
                    folderDialog.SelectedPath = this.VariantsFolder;
                    folderDialog.Description = Resources.SettingsDialogDescriptionVariants;
                    break;
                case "ModulesFolder":
                    folderDialog.SelectedPath = this.ModulesFolder;
                    folderDialog.Description = Resources.SettingsDialogDescriptionModules;
                    break;
                case "MasterdataFolder":
                    folderDialog.SelectedPath = this.MasterdataFolder;
                    folderDialog.Description = Resources.SettingsDialogDescriptionMasterdata;
                    break;
                // An unrecognised name still shows the dialog, with no preset path or description,
                // and its result is discarded below.
                default:
                    break;
            }

            // Cancel or closing the dialog leaves every property untouched.
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                // This switch must map names to properties exactly as the first one does, so both
                // need the same change when a folder is added.
                switch (param)
                {
                    case "CliplistFolder":
                        this.CliplistFolder = folderDialog.SelectedPath;
                        return;
                    case "CoordinatesFolder":
                        this.CoordinatesFolder = folderDialog.SelectedPath;
                        return;
                    case "PinStatusFolder":
                        this.PinStatusFolder = folderDialog.SelectedPath;
                        return;
                    case "VariantsFolder":
                        this.VariantsFolder = folderDialog.SelectedPath;
                        return;
                    case "ModulesFolder":
                        this.ModulesFolder = folderDialog.SelectedPath;
                        return;
                    case "MasterdataFolder":
                        this.MasterdataFolder = folderDialog.SelectedPath;
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Executes EnsureEmptyFilesExist; set once in the constructor through the private setter.
        /// </summary>
        public ICommand CreateEmptyFilesCommand
        {
            get { return this.createEmptyFilesCommand; }
            private set { this.createEmptyFilesCommand = value; }
        }

        /// <summary>
        /// File creation and error reporting happen in EnsureEmptyFilesExist.
        /// </summary>
        private void CreateEmptyFiles(object o)
        {
            this.EnsureEmptyFilesExist();
        }

        /// <summary>
        /// Directory.Exists returns false for null, empty or malformed paths, so the command stays
        /// disabled until a real masterdata folder is set.
        /// </summary>
        private bool CanActivateDBIntegration(object o)
        {
            return Directory.Exists(this.MasterdataFolder);
        }

        #endregion

        #region Methods
        /// <summary>
        ///   Updates the value of this view model.
        /// </summary>
        /// <param name="config">The new configuration.</param>
        public void Update(ImportFoldersConfig config)
        {
            // All values are assigned before any validation so the uniqueness checks below compare
            // the new paths with each other rather than with leftovers from a previous config.
            this.CliplistFolder = config.CliplistFolder;
            this.CoordinatesFolder = config.CoordinatesFolder;
            this.PinStatusFolder = config.PinStatusFolder;
            this.VariantsFolder = config.VariantsFolder;
            this.ModulesFolder = config.ModulesFolder;
            this.MasterdataFolder = config.MasterdataFolder;
            this.UseIndividualPaths = config.UseIndividualPaths;

            // Each call refreshes one flag and recomputes IsValid; after the sixth call all flags
            // and IsValid match the loaded paths. The returned messages are discarded here.
            this.IsOneFieldValid("CliplistFolder");
            this.IsOneFieldValid("CoordinatesFolder");
            this.IsOneFieldValid("PinStatusFolder");
            this.IsOneFieldValid("VariantsFolder");
            this.IsOneFieldValid("ModulesFolder");
            this.IsOneFieldValid("MasterdataFolder");
        }

        /// <summary>
        ///   Updates the configuration to the values of this view model.
        /// </summary>
        /// <returns>The updated configuration.</returns>
        public ImportFoldersConfig Save()
        {
            // A new object is built on each call, so later edits to this view model do not change
            // a config already returned.
            var config = new ImportFoldersConfig()
            {
                CliplistFolder = this.CliplistFolder,
                CoordinatesFolder = this.CoordinatesFolder,
                PinStatusFolder = this.PinStatusFolder,
                VariantsFolder = this.VariantsFolder,
                ModulesFolder = this.ModulesFolder,
                MasterdataFolder = this.MasterdataFolder,
                UseIndividualPaths = this.UseIndividualPaths
            };

            return config;
        }

        /// <summary>
        ///   Gets a description of the error in the specified property if such an error exists.
        /// </summary>
        /// <param name="callerName">The property which is checked for errors.</param>
        /// <returns>An error description or <see cref="string.Empty"/> if there are no errors in the specified property.</returns>
        public string this[string callerName]
        {
            // Reading the indexer has side effects: it updates the matching validity flag and
            // IsValid. Names other than the six folder properties return an empty string, which
            // means no error.
            get { return this.IsOneFieldValid(callerName); }
        }

        /// <summary>
        /// Validates one field for validation.
        /// </summary>
        /// <param name="callerName">Name of the control that should be validated.</param>
        /// <returns>An error description or <see cref="string.Empty"/> if the field is valid.</returns>
        string IsOneFieldValid(string callerName)
        {
            // An empty message means valid; IDataErrorInfo treats any non-empty string as an
            // error.
            var message = string.Empty;
            // Reset before the switch and recomputed from all flags at the end.
            this.IsValid = true;

            switch (callerName)
            {
                case "CliplistFolder":
                    // The flag starts as valid and the first failing check wins, so a missing
                    // folder reports not-found even if its path also duplicates another.
                    this.CliplistFolderIsValid = true;
                    // Existence is tested first; a null or empty path fails here.
                    if (!Directory.Exists(this.CliplistFolder))
                    {
                        message = Resources.SettingsFolderNotFound;
                        this.CliplistFolderIsValid = false;
                    }
                    else if (!this.AreAllFoldersUnique())
                    {
                        // The uniqueness test covers all five compared paths, not just this one,
                        // so this folder is marked invalid whenever any two of them collide.
                        // Example: if Variants and Modules share a path, checking Cliplist also
                        // yields the not-unique message.
                        message = Resources.SettingsFolderNotUnique;
                        this.CliplistFolderIsValid = false;
                    }
                    break;
                case "CoordinatesFolder":
                    this.CoordinatesFolderIsValid = true;
                    if (!Directory.Exists(this.CoordinatesFolder))
                    {
                        message = Resources.SettingsFolderNotFound;
                        this.CoordinatesFolderIsValid = false;
                    }
                    else if (!this.AreAllFoldersUnique())
                    {
                        message = Resources.SettingsFolderNotUnique;
                        this.CoordinatesFolderIsValid = false;
                    }
                    break;
                case "PinStatusFolder":
                    this.PinStatusFolderIsValid = true;
                    if (!Directory.Exists(this.PinStatusFolder))
                    {
                        message = Resources.SettingsFolderNotFound;
                        this.PinStatusFolderIsValid = false;
                    }
                    else if (!this.AreAllFoldersUnique())
                    {
                        message = Resources.SettingsFolderNotUnique;
                        this.PinStatusFolderIsValid = false;
                    }
                    break;
                case "VariantsFolder":
                    this.VariantsFolderIsValid = true;
                    if (!Directory.Exists(this.VariantsFolder))
                    {
                        message = Resources.SettingsFolderNotFound;
                        this.VariantsFolderIsValid = false;
                    }
                    else if (!this.AreAllFoldersUnique())
                    {
                        message = Resources.SettingsFolderNotUnique;
                        this.VariantsFolderIsValid = false;
                    }
                    break;
                case "ModulesFolder":
                    this.ModulesFolderIsValid = true;
                    if (!Directory.Exists(this.ModulesFolder))
                    {
                        message = Resources.SettingsFolderNotFound;
                        this.ModulesFolderIsValid = false;
                    }
                    else if (!this.AreAllFoldersUnique())
                    {
                        message = Resources.SettingsFolderNotUnique;
                        this.ModulesFolderIsValid = false;
                    }
                    break;
                case "MasterdataFolder":
                    this.MasterdataFolderIsValid = true;
                    if (!Directory.Exists(this.MasterdataFolder))
                    {
                        message = Resources.SettingsFolderNotFound;
                        this.MasterdataFolderIsValid = false;
                    }
                    else if (!this.AreAllFoldersUnique())
                    {
                        // Masterdata gets this message whenever any two of the other five paths
                        // collide, even though its own path is not part of that comparison.
                        message = Resources.SettingsFolderNotUnique;
                        this.MasterdataFolderIsValid = false;
                    }
                    break;
            }

            // Combines all six stored flags, so one failing folder keeps IsValid false even when
            // the field just checked passed. An unknown callerName changes no flag and only
            // re-derives this value.
            this.IsValid =
                this.CliplistFolderIsValid &&
                this.CoordinatesFolderIsValid &&
                this.PinStatusFolderIsValid &&
                this.VariantsFolderIsValid &&
                this.ModulesFolderIsValid &&
                this.MasterdataFolderIsValid;

            // Only the message for the field named by callerName is returned; failures of other
            // folders appear only through their own flags.
            return message;
        }

        /// <summary>
        /// Checks if all folders are unique.
        /// </summary>
        /// <returns>Whether all folders are unique.</returns>
        private bool AreAllFoldersUnique()
        {
            // True only when all five paths differ. Default string equality is ordinal and
            // case-sensitive, so C:\Data, c:\data and C:\Data\ count as three different paths,
            // while two null paths count as one. Example: five different paths give
            // Distinct().Count() of 5 and true; if Coordinates and PinStatus share a path the
            // count is 4 and the result is false.
            return new List<string>
                {
                    this.CliplistFolder,
                    this.CoordinatesFolder,
                    this.PinStatusFolder,
                    this.VariantsFolder,
                    this.ModulesFolder,
                }.Distinct().Count() == 5;
        }

        /// <summary>
        /// Creates the empty master data files in the master data folder, if they don't exist.
        /// </summary>
        private void EnsureEmptyFilesExist()
        {
            try
            {
                // Each table's text comes from the shared generator by table name and is written
                // as that name plus .csv; an existing file is never overwritten, so repeated runs
                // keep any data already in it.
                var masterdataTable = EmptyCsvFileGenerator.Instance.GetFile("gt_masterdata");
                // Path.Combine throws when MasterdataFolder is null, and the catch below turns
                // that into an error dialog.
                var masterdataFilePath = Path.Combine(this.MasterdataFolder, "gt_masterdata.csv");
                if (!File.Exists(masterdataFilePath))
                {
                    File.WriteAllText(masterdataFilePath, masterdataTable);
                }

                // Files are created in a fixed order and an exception stops the rest, so a failure
                // on the board file leaves the masterdata file written and the element file
                // missing.
                var boardTable = EmptyCsvFileGenerator.Instance.GetFile("gt_board") ;
                var boardFilePath = Path.Combine(this.MasterdataFolder, "gt_board.csv");
                if (!File.Exists(boardFilePath))
                {
                    File.WriteAllText(boardFilePath, boardTable);
                }

                var elementTable = EmptyCsvFileGenerator.Instance.GetFile("gt_element");
                var elementFilePath = Path.Combine(this.MasterdataFolder, "gt_element.csv");
                if (!File.Exists(elementFilePath))
                {
                    File.WriteAllText(elementFilePath, elementTable);
                }
            }
            catch (Exception ex)
            {
                // Any failure in lookup or writing ends here instead of propagating to whoever
                // invoked the command.
                this.ShowCriticalMessageDialog(ex);
            }
        }

        /// <summary>
        /// Logs the exception, closes open dialogs and shows the message under the communication
        /// error title; failures while showing the dialog are only logged.
        /// </summary>
        private void ShowCriticalMessageDialog(Exception exception)
        {
            // Logged before any dialog work so the error is recorded even if showing it fails.
            Logger.Log(LogLevels.Error, exception.Message, exception);

            try
            {
                // Other open dialogs are closed before the message dialog opens.
                DialogManager.CloseAllDialogs();

                this.ShowMessageDialog(Resources.CommunicationExceptionTitle, exception.Message);
            }
            catch (Exception ex)
            {
                // Swallowed after logging so a failure in the dialog does not escape this error
                // handler.
                Logger.Log(LogLevels.Error, ex);
            }
        }
    #endregion
    }
}
