// Texts the code reads that Resources.Designer.cs lacks (their values are in Resources.resx).
namespace DORLELIO.Cliptest.ViewClient.GUI.Properties
{
    public partial class Resources
    {
        /// <summary>
        /// Each property reads its entry anew on every access through ResourceManager.GetString
        /// with resourceCulture, so a culture set later applies to the next read. A key with no
        /// entry in the resources or their fallback culture answers null rather than throwing.
        /// </summary>
        public static string BootStrapTasksStarted => ResourceManager.GetString("BootStrapTasksStarted", resourceCulture);
        public static string ErrorCodesShutDownClient => ResourceManager.GetString("ErrorCodesShutDownClient", resourceCulture);
        /// <summary>
        /// The key string equals the property name, and LanguageConstants relies on that: it passes
        /// nameof(Resources.FileFilterXmlFiles) as the lookup key. Renaming the property without
        /// the resource entry, or the other way round, makes that lookup answer null.
        /// </summary>
        public static string FileFilterXmlFiles => ResourceManager.GetString("FileFilterXmlFiles", resourceCulture);
        public static string Headline_Printing => ResourceManager.GetString("Headline_Printing", resourceCulture);
        public static string LogAvailableProcessorNull => ResourceManager.GetString("LogAvailableProcessorNull", resourceCulture);
        public static string LogMessageGeneralSettingsCopied => ResourceManager.GetString("LogMessageGeneralSettingsCopied", resourceCulture);
        public static string LogMessageRuling => ResourceManager.GetString("LogMessageRuling", resourceCulture);
        public static string LogMessageSave => ResourceManager.GetString("LogMessageSave", resourceCulture);
        public static string LogMessageSetGridLayoutFiltering => ResourceManager.GetString("LogMessageSetGridLayoutFiltering", resourceCulture);
        public static string LogMessageSetGridLayoutZoom => ResourceManager.GetString("LogMessageSetGridLayoutZoom", resourceCulture);
        public static string LogMessageSetRS232Configurations => ResourceManager.GetString("LogMessageSetRS232Configurations", resourceCulture);
        public static string LogMessageSetSettingsSuccessful => ResourceManager.GetString("LogMessageSetSettingsSuccessful", resourceCulture);
        public static string LogMessageShowOperatorViews => ResourceManager.GetString("LogMessageShowOperatorViews", resourceCulture);
        public static string LogMessageStartedCyclicRead => ResourceManager.GetString("LogMessageStartedCyclicRead", resourceCulture);
        public static string LogMessageUpdate => ResourceManager.GetString("LogMessageUpdate", resourceCulture);
        public static string LogMessageUpdated => ResourceManager.GetString("LogMessageUpdated", resourceCulture);
        /// <summary>
        /// The same rule applies here: LanguageConstants.SelectImportExport is nameof this property
        /// and is used directly as the key.
        /// </summary>
        public static string SettingsExportFileDialogTitle => ResourceManager.GetString("SettingsExportFileDialogTitle", resourceCulture);
        public static string SettingsImportFileDialogTitle => ResourceManager.GetString("SettingsImportFileDialogTitle", resourceCulture);
        public static string SettingsPrintingEventsLogSave => ResourceManager.GetString("SettingsPrintingEventsLogSave", resourceCulture);
        public static string SettingsPrintingEventsLogUpdate => ResourceManager.GetString("SettingsPrintingEventsLogUpdate", resourceCulture);
        public static string SettingsProcessingSettingsClipErrorMissingParameter => ResourceManager.GetString("SettingsProcessingSettingsClipErrorMissingParameter", resourceCulture);
        public static string SettingsProcessingSettingsClipErrorUnknownParameter => ResourceManager.GetString("SettingsProcessingSettingsClipErrorUnknownParameter", resourceCulture);
        /// <summary>
        /// ResourceManager compares keys case-sensitively unless its IgnoreCase is set, so
        /// upper-case keys such as STATUSES must keep exactly this spelling in the resources.
        /// </summary>
        public static string STATUSES => ResourceManager.GetString("STATUSES", resourceCulture);
        public static string Create_Sync_Settings => ResourceManager.GetString("Create_Sync_Settings", resourceCulture);
        public static string Clip_Order_Ensure_St_Lb => ResourceManager.GetString("Clip_Order_Ensure_St_Lb", resourceCulture);
        /// <summary>
        /// The saving and loading errors are separate keys. A culture that has only one of them
        /// falls back to the neutral resources for the other, or gets null if that has none either.
        /// </summary>
        public static string CONFIG_SAVING_ERROR => ResourceManager.GetString("CONFIG_SAVING_ERROR", resourceCulture);
        public static string CONFIG_LOADING_ERROR => ResourceManager.GetString("CONFIG_LOADING_ERROR", resourceCulture);
    }
}
