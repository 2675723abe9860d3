/*
 * Defines the MasterData editor's stored settings as one AppConfigBase root whose properties are
 * SettingsBase sections, each marked with the library's Setting attribute. Load reads the whole
 * tree from one fixed path and returns it typed as this class. Save writes the same instance back
 * to that path and reduces the outcome to a bool.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.MasterData.GUI.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.MasterData.GUI
{
    /// <summary>Settings of the MasterData editor, one file in the company's program data folder.</summary>
    public class AppConfigMasterData : AppConfigBase
    {
        /// <summary>
        /// Recomputed on each access from the Constants folders; Load and Save both use it, so
        /// changing it also changes where an existing settings file is looked for.
        /// </summary>
        private static string FilePath => System.IO.Path.Combine(Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder, "DORLELIO.Cliptest.MasterData", "DORLELIO.Cliptest.MasterData.settings");

        /// <summary>The service's hub the editor subscribes to (the settings page's SettingsServiceUri).</summary>
        [Setting("http://127.0.0.1:50183")] public string ServiceUri { get; set; }
        /// <summary>
        /// Each section below is a nested SettingsBase object, kept in the same file as the root.
        /// </summary>
        [Setting] public ImportFoldersConfig ImportFolders { get; set; }
        [Setting] public SeparatorsConfig ImportSeparators { get; set; }
        [Setting] public ScannerSetting Scanner { get; set; }
        [Setting] public ScannerMessageConfiguration ScannerMessageConfiguration { get; set; }
        [Setting] public TeachingConfig Teaching { get; set; }
        [Setting] public ClipPositioningConfig ClipPositioning { get; set; }
        [Setting] public SAPImportConfig SAPImport { get; set; }
        [Setting(false)] public bool SynchronizeMasterDataFiles { get; set; }
        [Setting(false)] public bool KeepFileStructure { get; set; }
        /// <summary>
        /// Initialised to an empty list, so a new instance has a non-null list to add grid layouts
        /// to before anything is loaded.
        /// </summary>
        [Setting] public List<GridViewConfig> GridViewConfigs { get; set; } = new List<GridViewConfig>();

        /// <summary>
        /// Calls the base class's generic Load with this type, so the caller gets an
        /// AppConfigMasterData and not the base type.
        /// </summary>
        public static AppConfigMasterData Load() => Load<AppConfigMasterData>(FilePath);

        /// <summary>
        /// True only when Write's Result equals ResultCode.Success; any other code gives false
        /// without saying which code it was.
        /// </summary>
        public bool Save() => Write(this, FilePath).Result == Library.Settings.Enums.ResultCode.Success;
    }

    public class ImportFoldersConfig : SettingsBase
    {
        /// <summary>
        /// Each folder is a plain string path; the Setting argument for each is the empty string.
        /// </summary>
        [Setting("")] public string MasterdataFolder { get; set; }
        [Setting(false)] public bool UseIndividualPaths { get; set; }
        [Setting("")] public string VariantsFolder { get; set; }
        [Setting("")] public string PinStatusFolder { get; set; }
        [Setting("")] public string CliplistFolder { get; set; }
        [Setting("")] public string CoordinatesFolder { get; set; }
        [Setting("")] public string ModulesFolder { get; set; }
    }

    public class SeparatorsConfig : SettingsBase
    {
        /// <summary>
        /// The separator choices are independent bool properties; this class holds no rule that
        /// links them to each other or to CSVSeparator.
        /// </summary>
        [Setting(true)] public bool UseSemicolonSeparator { get; set; }
        [Setting(false)] public bool UseCommaSeparator { get; set; }
        [Setting(false)] public bool UseTabStopSeparator { get; set; }
        [Setting(false)] public bool UseWhitespaceSeparator { get; set; }
        [Setting(false)] public bool UseOtherSeparator { get; set; }
        [Setting("")] public string CSVSeparator { get; set; }
        /// <summary>
        /// CommentToken is a string, so a comment marker may be longer than one character.
        /// </summary>
        [Setting("#")] public string CommentToken { get; set; }
    }

    /// <summary>Column names of the SAP export files (OGC, ZCrea, ZCrea module).</summary>
    public class SAPImportConfig : SettingsBase
    {
        [Setting("")] public string OGCColumnLED { get; set; }
        [Setting("")] public string OGCColumnModule { get; set; }
        [Setting("")] public string ZCreaColumnKSK { get; set; }
        [Setting("")] public string ZCreaColumnLIUMF { get; set; }
        [Setting("")] public string ZCreaModuleColumnKSK { get; set; }
        [Setting("")] public string ZCreaModuleColumnModule { get; set; }
    }

    /// <summary>Look of the clips on the board image; colours as text that ColorConverter reads.</summary>
    public class ClipPositioningConfig : SettingsBase
    {
        /// <summary>
        /// The d suffix makes each argument a double constant matching the double property, since
        /// 20 alone would be passed to the attribute as an int.
        /// </summary>
        [Setting(20d)] public double Diameter { get; set; }
        [Setting(ImageLayoutContentType.Led)] public ImageLayoutContentType ContentType { get; set; }
        /// <summary>
        /// The colour strings are #AARRGGBB with alpha first, so #FFFFFFFF is opaque white and
        /// #FF000000 is opaque black.
        /// </summary>
        [Setting("#FFFFFFFF")] public string Background { get; set; }
        [Setting("#FF000000")] public string Foreground { get; set; }
        [Setting(1d)] public double Opacity { get; set; }
        [Setting(12d)] public double FontSize { get; set; }
    }

    /// <summary>A grid's saved layout (zipped Telerik persistence XML).</summary>
    public class GridViewConfig : SettingsBase
    {
        [Setting(GridType.Clips)] public GridType GridType { get; set; }
        [Setting("")] public string Settings { get; set; }
    }
}
