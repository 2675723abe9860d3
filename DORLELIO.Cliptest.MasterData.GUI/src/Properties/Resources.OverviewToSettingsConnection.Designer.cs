namespace DORLELIO.Cliptest.MasterData.GUI.Properties {
    public partial class Resources {

        public static string OverviewDeleteModuleMessage => ResourceManager.GetString(StringDecoder.Table.Decode(35162), resourceCulture);
        
        public static string OverviewDeleteModuleTitle => ResourceManager.GetString(StringDecoder.Table.Decode(35220), resourceCulture);
        
        public static string OverviewDeleteVariantMessage => ResourceManager.GetString(StringDecoder.Table.Decode(35274), resourceCulture);
        
        public static string OverviewDeleteVariantMessageDepending => ResourceManager.GetString(StringDecoder.Table.Decode(35334), resourceCulture);
        
        public static string OverviewDeleteVariantTitle => ResourceManager.GetString(StringDecoder.Table.Decode(35412), resourceCulture);
        
        public static string OverviewUnsavedChanges => ResourceManager.GetString(StringDecoder.Table.Decode(35468), resourceCulture);
        
        public static string SAPImportBoardSelectionDescription => ResourceManager.GetString(StringDecoder.Table.Decode(35516), resourceCulture);
        
        public static string SAPImportBoardSelectionHeader => ResourceManager.GetString(StringDecoder.Table.Decode(35588), resourceCulture);
        
        public static string SAPImportBoardSelectionWatermark => ResourceManager.GetString(StringDecoder.Table.Decode(35650), resourceCulture);
        
        public static string SAPImportClipsToTestHeader => ResourceManager.GetString(StringDecoder.Table.Decode(35718), resourceCulture);
        
        public static string SAPImportClipToTestComment => ResourceManager.GetString(StringDecoder.Table.Decode(35774), resourceCulture);
        
        public static string SAPImportColumnsError => ResourceManager.GetString(StringDecoder.Table.Decode(35830), resourceCulture);
        
        public static string SAPImportDataButtonImport => ResourceManager.GetString(StringDecoder.Table.Decode(35876), resourceCulture);
        
        public static string SAPImportDataButtonImportEntry => ResourceManager.GetString(StringDecoder.Table.Decode(35930), resourceCulture);
        
        public static string SAPImportDataButtonImportSelection => ResourceManager.GetString(StringDecoder.Table.Decode(35994), resourceCulture);
        
        public static string SAPImportDataHeader => ResourceManager.GetString(StringDecoder.Table.Decode(36066), resourceCulture);
        
        public static string SAPImportErrorClipNotFound => ResourceManager.GetString(StringDecoder.Table.Decode(36108), resourceCulture);
        
        public static string SAPImportErrorNotConfiguredLED => ResourceManager.GetString(StringDecoder.Table.Decode(36164), resourceCulture);
        
        public static string SAPImportFileSelectionHeader => ResourceManager.GetString(StringDecoder.Table.Decode(36228), resourceCulture);
        
        public static string SAPImportFilesOGCMasterData => ResourceManager.GetString(StringDecoder.Table.Decode(36288), resourceCulture);
        
        public static string SAPImportFilesOGCMasterDataFileName => ResourceManager.GetString(StringDecoder.Table.Decode(36346), resourceCulture);
        
        public static string SAPImportFilesSeparator => ResourceManager.GetString(StringDecoder.Table.Decode(36420), resourceCulture);
        
        public static string SAPImportFilesZcrea => ResourceManager.GetString(StringDecoder.Table.Decode(36470), resourceCulture);
        
        public static string SAPImportFilesZcreaFileName => ResourceManager.GetString(StringDecoder.Table.Decode(36512), resourceCulture);
        
        public static string SAPImportFilesZcreaModuleFileName => ResourceManager.GetString(StringDecoder.Table.Decode(36570), resourceCulture);
        
        public static string SAPImportHarnessColumnHeaderDetails => ResourceManager.GetString(StringDecoder.Table.Decode(36640), resourceCulture);
        
        public static string SAPImportHarnessColumnHeaderKSK => ResourceManager.GetString(StringDecoder.Table.Decode(36714), resourceCulture);
        
        public static string SAPImportHarnessColumnHeaderLIUMF => ResourceManager.GetString(StringDecoder.Table.Decode(36780), resourceCulture);
        
        public static string SAPImportHarnessColumnHeaderResult => ResourceManager.GetString(StringDecoder.Table.Decode(36850), resourceCulture);
        
        public static string SAPImportHarnessResultInnerEntries => ResourceManager.GetString(StringDecoder.Table.Decode(36922), resourceCulture);
        
        public static string SAPImportHarnessResultNoErrors => ResourceManager.GetString(StringDecoder.Table.Decode(36994), resourceCulture);
        
        public static string SAPImportKSKTypeComment => ResourceManager.GetString(StringDecoder.Table.Decode(37058), resourceCulture);
        
        public static string SAPImportMessageProgress => ResourceManager.GetString(StringDecoder.Table.Decode(37108), resourceCulture);
        
        public static string SAPImportMessageResult => ResourceManager.GetString(StringDecoder.Table.Decode(37160), resourceCulture);
        
        public static string SAPImportMessageRevertChanges => ResourceManager.GetString(StringDecoder.Table.Decode(37208), resourceCulture);
        
        public static string SAPImportModuleColumnHeaderLED => ResourceManager.GetString(StringDecoder.Table.Decode(37270), resourceCulture);
        
        public static string SAPImportModuleColumnHeaderModule => ResourceManager.GetString(StringDecoder.Table.Decode(37334), resourceCulture);
        
        public static string SAPImportModuleColumnHeaderResult => ResourceManager.GetString(StringDecoder.Table.Decode(37404), resourceCulture);
        
        public static string SAPImportModuleError => ResourceManager.GetString(StringDecoder.Table.Decode(37474), resourceCulture);
        
        public static string SAPImportOverwriteClipsToTestAffirmativeText => ResourceManager.GetString(StringDecoder.Table.Decode(37518), resourceCulture);
        
        public static string SAPImportOverwriteClipsToTestMessage => ResourceManager.GetString(StringDecoder.Table.Decode(37610), resourceCulture);
        
        public static string SAPImportOverwriteClipsToTestNegativeText => ResourceManager.GetString(StringDecoder.Table.Decode(37686), resourceCulture);
        
        public static string SAPImportOverwriteClipsToTestTitle => ResourceManager.GetString(StringDecoder.Table.Decode(37772), resourceCulture);
        
        public static string SAPImportSettingsError => ResourceManager.GetString(StringDecoder.Table.Decode(37844), resourceCulture);
        
        public static string SAPImportStartMessage => ResourceManager.GetString(StringDecoder.Table.Decode(37892), resourceCulture);
        
        public static string SAPImportStartTitle => ResourceManager.GetString(StringDecoder.Table.Decode(37938), resourceCulture);
        
        public static string SAPImportTitleProgress => ResourceManager.GetString(StringDecoder.Table.Decode(37980), resourceCulture);
        
        public static string SAPImportTitleResult => ResourceManager.GetString(StringDecoder.Table.Decode(38028), resourceCulture);
        
        public static string SAPImportTitleRevertChanges => ResourceManager.GetString(StringDecoder.Table.Decode(38072), resourceCulture);
        
        public static string SAPImportValidateFileErrorFileNotFound => ResourceManager.GetString(StringDecoder.Table.Decode(38130), resourceCulture);
        
        public static string SAPImportValidateFileErrorSeparatorEmpty => ResourceManager.GetString(StringDecoder.Table.Decode(38210), resourceCulture);
        
        public static string SAPImportVariantComment => ResourceManager.GetString(StringDecoder.Table.Decode(38294), resourceCulture);
        
        public static string SettingsClipListFolderPath => ResourceManager.GetString(StringDecoder.Table.Decode(38344), resourceCulture);
        
        public static string SettingsCommentToken => ResourceManager.GetString(StringDecoder.Table.Decode(38400), resourceCulture);
        
        public static string SettingsCommentTokenErrorDifferent => ResourceManager.GetString(StringDecoder.Table.Decode(38444), resourceCulture);
        
        public static string SettingsCommentTokenErrorIllegalToken => ResourceManager.GetString(StringDecoder.Table.Decode(38516), resourceCulture);
        
        public static string SettingsCommentTokenErrorLength => ResourceManager.GetString(StringDecoder.Table.Decode(38594), resourceCulture);
        
        public static string SettingsCommentTokenErrorSeparators => ResourceManager.GetString(StringDecoder.Table.Decode(38660), resourceCulture);
        
        public static string SettingsConnectionTestProgressMessage => ResourceManager.GetString(StringDecoder.Table.Decode(38734), resourceCulture);
        
        public static string SettingsConnectionTestProgressTitle => ResourceManager.GetString(StringDecoder.Table.Decode(38812), resourceCulture);
        
        public static string SettingsConnectionTestResultCorrectQuestion => ResourceManager.GetString(StringDecoder.Table.Decode(38886), resourceCulture);
    }
}
