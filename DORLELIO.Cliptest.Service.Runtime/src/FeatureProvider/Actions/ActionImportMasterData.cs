using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Misc.MasterDataReader;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    /// <summary>
    /// Provides the ClipTest action to import master data (variants, boards, clips, clips to test).
    /// </summary>
    public class ActionImportMasterData : ActionBase
    {
        public ActionImportMasterData(Guid instanceId, string instanceName, string providerName, ImportMasterDataConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _selectedImportMasterDataConfiguration = configuration;

        #region private variables

        /// <summary>
        /// ImportMasterData configuration
        /// </summary>
        private ImportMasterDataConfiguration _selectedImportMasterDataConfiguration;
        /// <summary>
        /// ViewModel of ImportMasterData custom UI
        /// </summary>
        private ImportMasterDataConfigurationViewModel _importMasterDataConfigurationViewModel;

        /// <summary>
        /// Name of Action
        /// </summary>
        private const string ACTIONNAME = "Import Master Data";

        // The custom UI control of the action
        private UserControl _configurationControl;
        #endregion

        #region Constant variables

        /// <summary>
        /// StringComparison used for case insensitive comparison of strings.
        /// </summary>
        public const StringComparison StringComparison = System.StringComparison.InvariantCultureIgnoreCase;
        #endregion

        #region public attributes

        /// <summary>
        /// When overridden in a derived class, returns if the action allows duplication by the user
        /// </summary>
        public override bool AllowDuplication
        {
            get
            {
                // Several instances of this action can exist. SaveSettings keeps them apart by Id.
                return true;
            }
        }

        /// <summary>
        /// When overridden in a derived class, returns the description of the inherited action
        /// </summary>
        public override string Description
        {
            get
            {
                return "Import master data (variants, zones, clips, clips to test)";
            }
        }

        /// <summary>
        /// When overridden in a derived class, returns the configuration control of the inherited action
        /// </summary>
        public override UserControl ConfigurationControl
        {
            get
            {
                if (_configurationControl == null)
                {
                    // Built once on first access from the configuration current at that time.
                    // SaveSettings then takes the saved values from this view model.
                    _importMasterDataConfigurationViewModel = new ImportMasterDataConfigurationViewModel(this._selectedImportMasterDataConfiguration);

                    _configurationControl = new ImportMasterDataConfigurationView(this._importMasterDataConfigurationViewModel);
                }

                return _configurationControl;
            }
        }

        /// <summary>
        /// When overridden in a derived class, returns all supported data type of the action
        /// </summary>
        public override EventActionTypes SupportedDataTypes
        {
            get
            {
                return EventActionTypes.All;
            }
        }
        #endregion

        /// <summary>
        /// When overridden in a derived class, executes the inherited action
        /// </summary>
        /// <param name="args">Infos for the event</param>
        /// <returns></returns>
        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            try
            {            
                // Prepare master data object
                MasterData masterData = null;
                // variable for summary of all imports
                int imported = 0;

                // Import variants
                // --------------
                if (_selectedImportMasterDataConfiguration.ImportVariants == true)
                {
                    // Master data is fetched at most once per run and shared by all enabled
                    // sections. If no section is enabled it stays null, imported stays 0 and
                    // nothing is written back.
                    if (masterData == null) { masterData = StaticProcessor.GetInstance().GetMasterData(); }

                    // Get Variant files
                    IEnumerable<string> variantFiles = MasterDataReader.GetFiles(_selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataVariantsHeader);
                    // Import Variants
                    List<Variant> variants;
                    List<OrderType> orderTypes;
                    var importInfoVariants = MasterDataReader.GetVariants(variantFiles, out variants, out orderTypes);

                    // Add data to master data
                    masterData.Variants.AddRange(variants);
                    // Order types from the variant files go into KSKTypes before the pin status
                    // import reads them.
                    masterData.KSKTypes.AddRange(orderTypes);

                    // Update summary variable
                    imported += importInfoVariants.Imported;

                    #region Backup consumed files (if backup feature enabled)
                    // With NumberBackupFiles at 0 the consumed files are neither moved nor pruned
                    // and stay in the master data folder.
                    if (_selectedImportMasterDataConfiguration.NumberBackupFiles > 0)
                    {
                        // Create backup files
                        foreach (var file in variantFiles)
                        {
                            // Each file is moved out of the master data folder. A failure is
                            // logged per file and does not stop the others.
                            CreateBackupFile(file);
                        }

                        // Delete old backup files
                        CleanupBackupFiles(this._selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataVariantsHeader, this._selectedImportMasterDataConfiguration.NumberBackupFiles);
                    }
                    #endregion
                }

                // Import Pin status
                // -----------------
                if (_selectedImportMasterDataConfiguration.ImportPinStatus == true)
                {
                    if (masterData == null) { masterData = StaticProcessor.GetInstance().GetMasterData(); }

                    // Get Pin status files
                    IEnumerable<string> pinStatusFiles = MasterDataReader.GetFiles(_selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataPinStatusHeader);
                    // Import boards and clips
                    List<Board> boards;
                    List<Clip> clips;
                    List<ClipGroup> clipGroups;
                    List<OrderType> orderTypes;
                    // KSKTypes already holds the order types added by the variant import above.
                    // Keep variants before pin status.
                    var importInfoBoards = MasterDataReader.GetBoardsAndClips(pinStatusFiles, masterData.KSKTypes, out boards, out clipGroups, out orderTypes);

                    // Add data to master data
                    masterData.Boards.AddRange(boards);
                    masterData.KSKTypes.AddRange(orderTypes);

                    // Update summary variable
                    imported += importInfoBoards.Imported;

                    #region Backup consumed files (if backup feature enabled)
                    if (_selectedImportMasterDataConfiguration.NumberBackupFiles > 0)
                    {
                        // Create backup files
                        foreach (var file in pinStatusFiles)
                        {
                            CreateBackupFile(file);
                        }

                        // Delete old backup files
                        CleanupBackupFiles(this._selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataPinStatusHeader, this._selectedImportMasterDataConfiguration.NumberBackupFiles);
                    }
                    #endregion
                }

                // Import clips to test
                // --------------------
                if (this._selectedImportMasterDataConfiguration.ImportCliplist == true)
                {
                    if (masterData == null) { masterData = StaticProcessor.GetInstance().GetMasterData(); }

                    // Get cliplist files
                    IEnumerable<string> cliplistFiles = MasterDataReader.GetFiles(_selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataClipListHeader);
                    // Import clips to test
                    List<ClipToTest> clipsToTest;
                    // This uses the Variants and Boards already in master data, including those
                    // added by the variant and pin status imports above in this run. Reordering
                    // the sections changes what a cliplist can resolve.
                    var importInfoCliplist = MasterDataReader.GetClipsToTest(cliplistFiles, masterData.Variants, masterData.Boards, out clipsToTest);

                    // Add data to master data
                    masterData.ClipsToTest.AddRange(clipsToTest);

                    // Update summary variable
                    imported += importInfoCliplist.Imported;

                    #region Backup consumed files (if backup feature enabled)
                    if (_selectedImportMasterDataConfiguration.NumberBackupFiles > 0)
                    {
                        // Create backup files
                        foreach (var file in cliplistFiles)
                        {
                            CreateBackupFile(file);
                        }

                        // Delete old backup files
                        CleanupBackupFiles(this._selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataClipListHeader, this._selectedImportMasterDataConfiguration.NumberBackupFiles);
                    }
                    #endregion
                }

                // Import coordinates
                // ------------------
                if (_selectedImportMasterDataConfiguration.ImportCoordinates == true)
                {
                    if (masterData == null) { masterData = StaticProcessor.GetInstance().GetMasterData(); }

                    // Get coordinate files
                    IEnumerable<string> coordinateFiles = MasterDataReader.GetFiles(_selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataCoordinatesHeader);
                    // Import coordinates
                    var importInfoCoordinates = MasterDataReader.GetCoordinates(coordinateFiles, masterData.Boards);
                    
                    // Update summary variable
                    imported += importInfoCoordinates.Imported;

                    #region Backup consumed files (if backup feature enabled)
                    if (_selectedImportMasterDataConfiguration.NumberBackupFiles > 0)
                    {
                        // Create backup files
                        foreach (var file in coordinateFiles)
                        {
                            CreateBackupFile(file);
                        }

                        // Delete old backup files
                        CleanupBackupFiles(this._selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataCoordinatesHeader, this._selectedImportMasterDataConfiguration.NumberBackupFiles);
                    }
                    #endregion
                }

                // Import modules
                // --------------
                if (_selectedImportMasterDataConfiguration.ImportModules == true)
                {
                    if (masterData == null) { masterData = StaticProcessor.GetInstance().GetMasterData(); }

                    // Get module files
                    IEnumerable<string> moduleFiles = MasterDataReader.GetFiles(_selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataModulesHeader);
                    // Import modules
                    List<Module> modules;
                    var importInfoModules = MasterDataReader.GetModules(moduleFiles, out modules);

                    //Add data to master data
                    masterData.Modules.AddRange(modules);
                    
                    // Update summary variable
                    imported += importInfoModules.Imported;

                    #region Backup consumed files (if backup feature enabled)
                    if (_selectedImportMasterDataConfiguration.NumberBackupFiles > 0)
                    {
                        // Create backup files
                        foreach (var file in moduleFiles)
                        {
                            CreateBackupFile(file);
                        }

                        // Delete old backup files
                        CleanupBackupFiles(this._selectedImportMasterDataConfiguration.MasterdataFolder, Constants.MasterDataModulesHeader, this._selectedImportMasterDataConfiguration.NumberBackupFiles);
                    }
                    #endregion
                }

                // Sync back to runtime
                if (imported > 0)
                {                    
                    // Sync master data back to runtime
                    ReturnContainer back = StaticProcessor.GetInstance().SetMasterData(masterData);

                    // A failed write-back is only logged. The action still returns a normal
                    // result.
                    if (back.Result == ResultCode.Error)
                    {
                        // Log
                        Logger.Log(LogLevels.Warn, "Could not set master data: " + back.Message, LogDestination.File);
                    }
                }

                return new ActionResult(Id);
            }
            catch (Exception ex)
            {
                // Any exception ends the run here. Imports and archiving done by earlier sections
                // stay done, but master data is not written back, and the caller gets the same
                // result as on success.
                Logger.Log(LogLevels.Warn, ex, LogDestination.File);
                return new ActionResult(Id);
            }
        }

        /// <summary>
        /// Archive file.
        /// </summary>
        /// <param name="filename">Filepath</param>
        private static void CreateBackupFile(string filename)
        {
            try
            {
                FileInfo fileinfo = new FileInfo(filename);

                // The archive folder is an "archived" subfolder next to the consumed file, not the
                // configured folder itself.
                var directory = Path.Combine(fileinfo.DirectoryName, "archived");

                if (Directory.Exists(directory) == false)
                {
                    Directory.CreateDirectory(directory);
                }

                // The archived name is the original name, an underscore, and DateTime.Now
                // formatted as a sortable timestamp. If the move fails, the file stays where it
                // was and only the error is logged.
                File.Move(filename, Path.Combine(directory, string.Format("{0}_{1}", fileinfo.Name, DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture))));
            }
            catch (Exception ex)
            {
                // Logger
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        /// <summary>
        /// Clean up backup files.
        /// </summary>
        /// <param name="folder">Filepath</param>
        /// <param name="pattern">Header of the file type</param>
        /// <param name="numberKeepFiles">Number of files to keep</param>
        private static void CleanupBackupFiles(string folder, string pattern, int numberKeepFiles = 0)
        {
            try
            {
                // Nothing to clean up without a number of files to keep
                if (numberKeepFiles < 1)
                {
                    return;
                }

                // Collect old files
                var matchingFiles = new List<string>();
                var searchPath = Path.Combine(folder, "archived");
                // Archived names end with a timestamp instead of ".csv", so every file is taken and
                // the header row tells which kind of master data it holds.
                var searchPattern = "*";
                // Prefixing the comment token and splitting gives the header a file must have to
                // count as an archive of this kind.
                var searchKeepPattern = (Constants.MasterDataCommentToken + pattern).Replace("\"", string.Empty).Split(';');
                // This also searches subfolders of "archived". A missing "archived" folder throws
                // here, which the outer catch logs.
                var fileList = Directory.GetFiles(searchPath, searchPattern, SearchOption.AllDirectories);

                foreach (var file in fileList)
                {
                    // Check header row
                    using (StreamReader sr = File.OpenText(file))
                    {
                        var fileRow = sr.ReadLine();
                        var dataRow = fileRow == null ? null : fileRow.Replace("\"", string.Empty);
                        // Empty files, and files whose first line does not start with the comment
                        // token after quotes are removed, are skipped and never deleted.
                        if (string.IsNullOrEmpty(dataRow) || dataRow.StartsWith(Constants.MasterDataCommentToken) == false)
                        {
                            continue;
                        }

                        // Columns split on ';' if the row has one, otherwise on ','. The result
                        // must equal the expected header exactly, in order and with case; any
                        // other file is never deleted.
                        var columns = dataRow.Contains(";") ? dataRow.Split(';') : dataRow.Split(',');
                        if (columns.SequenceEqual(searchKeepPattern) == false)
                        {
                            continue;
                        }
                    }

                    matchingFiles.Add(file);
                }

                Logger.Log(LogLevels.Info, string.Format("{0} old files found in '{1}{2}'", matchingFiles.Count, Path.Combine(folder, "archived"), pattern), LogDestination.Default);

                // Files are lower than min keep number
                if (matchingFiles.Count <= numberKeepFiles)
                {
                    return;
                }

                // Delete old files
                foreach (var fileToDelete in matchingFiles.OrderBy(f => f).Take(matchingFiles.Count - numberKeepFiles))
                {
                    // A file that cannot be deleted is logged and the remaining deletions
                    // continue.
                    try
                    {
                        File.Delete(fileToDelete);
                    }
                    catch (Exception ex)
                    {
                        // Logger
                        Logger.Log(LogLevels.Error, ex, LogDestination.File);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Failed to delete old files in " + Path.Combine(folder, "archived") + " for pattern " + pattern, ex, LogDestination.Default);
            }
        }

        /// <summary>
        /// When overridden in a derived class, saves the inherited action in the appsettings
        /// </summary>
        /// <param name="configuration">Configuration of appsettings</param>
        public override void SaveSettings(SettingsBase configuration)
        {
            // Only ProviderConfiguration can hold this action's settings. Any other settings
            // object is logged and left untouched.
            if (configuration is ProviderConfiguration configurationSection)
            {
                // find existing action
                var listConfig = configurationSection.ImportMasterDataConfigurations.FirstOrDefault(a => a.Id == base.Id);

                // remove item
                if (listConfig != null)
                {
                    // The old entry is removed before the new one is added, so there is at most
                    // one entry per Id.
                    configurationSection.ImportMasterDataConfigurations.Remove(listConfig);
                }

                // create new 
                ImportMasterDataConfiguration config = _importMasterDataConfigurationViewModel?.Save() ?? this._selectedImportMasterDataConfiguration;

                // This is the same object as config, not a copy. Without a view model, the
                // action's own configuration is changed and re-added.
                var newConfig = config;

                // Id and Name always come from the action, overriding whatever the view model
                // returned.
                newConfig.Id = base.Id;
                newConfig.Name = base.Name;

                configurationSection.ImportMasterDataConfigurations.Add(newConfig);
                // Later Execute calls use the configuration that was just saved.
                this._selectedImportMasterDataConfiguration = newConfig;
            }
            else
            {
                Logger.Log(LogLevels.Error, "Save settings failed", LogDestination.Default);
            }
        }
    }
}
