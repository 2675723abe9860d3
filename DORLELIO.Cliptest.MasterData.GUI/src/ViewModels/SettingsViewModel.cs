/*
 * Fills each settings page from the configuration file and writes them back into it. Config is
 * assigned only in Load, so Load must run before Save. Both methods visit the same pages in the
 * same order, each page turning its section into a fresh object on save.
 */
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>The editor's settings pages, loaded from and saved to <see cref="AppConfigMasterData"/>.</summary>
    public class SettingsViewModel : PageViewModelBase
    {
        /// <summary>
        /// The command is always enabled, and the success value that Save returns is discarded.
        /// </summary>
        public SettingsViewModel() => SaveCommand = new RelayCommand(o => Save(), o => true);

        /// <summary>Set by every settings page when one of its values changes; cleared on load and save.</summary>
        public static bool SettingsChanged { get; set; }

        public ImportFoldersSettingsViewModel ImportFolders { get; } = new ImportFoldersSettingsViewModel();
        public SeparatorsSettingsViewModel ImportSeparators { get; } = new SeparatorsSettingsViewModel();
        public ScannerSettingViewModel Scanner { get; } = new ScannerSettingViewModel();
        public ScannerMessageConfigurationViewModel ScannerMessageConfiguration { get; } = new ScannerMessageConfigurationViewModel();
        public TeachingSettingsViewModel Teaching { get; } = new TeachingSettingsViewModel();
        public ClipPositioningSettingsViewModel ClipPositioning { get; } = new ClipPositioningSettingsViewModel();
        public SAPImportSettingsViewModel SAPImport { get; } = new SAPImportSettingsViewModel();

        /// <summary>A clip exchange is also written into the master data files (KeepFileStructure: into the files as they are).</summary>
        public bool SynchronizeMasterDataFiles { get; set; }
        public bool KeepFileStructure { get; set; }
        public string ServiceUri { get; set; }

        public AppConfigMasterData Config { get; private set; }
        public ICommand SaveCommand { get; }

        public void Load()
        {
            Config = AppConfigMasterData.Load();
            ImportFolders.Update(Config.ImportFolders);
            ImportSeparators.Update(Config.ImportSeparators);
            Scanner.Update(Config.Scanner);
            ScannerMessageConfiguration.Update(Config.ScannerMessageConfiguration);
            Teaching.Update(Config.Teaching);
            ClipPositioning.Update(Config.ClipPositioning);
            SAPImport.Update(Config.SAPImport);
            SynchronizeMasterDataFiles = Config.SynchronizeMasterDataFiles;
            KeepFileStructure = Config.KeepFileStructure;
            ServiceUri = Config.ServiceUri;
            // This is cleared last because the pages' Update calls go through setters that set the
            // shared flag, as the scanner page's setters do.
            SettingsChanged = false;
        }

        public bool Save()
        {
            Config.ImportFolders = ImportFolders.Save();
            Config.ImportSeparators = ImportSeparators.Save();
            // The scanner page reads its ComPort here, which its Update always creates, so this
            // also relies on Load having run.
            Config.Scanner = Scanner.Save();
            Config.ScannerMessageConfiguration = ScannerMessageConfiguration.Save();
            Config.Teaching = Teaching.Save();
            Config.ClipPositioning = ClipPositioning.Save();
            Config.SAPImport = SAPImport.Save();
            Config.SynchronizeMasterDataFiles = SynchronizeMasterDataFiles;
            Config.KeepFileStructure = KeepFileStructure;
            Config.ServiceUri = ServiceUri;
            // If Config.Save reports failure, the flag stays true and the unsaved state remains
            // visible. If it succeeds, the flag is cleared and the method returns true.
            SettingsChanged = !Config.Save();
            return !SettingsChanged;
        }
    }
}
