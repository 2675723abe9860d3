namespace DORLELIO.Cliptest.MasterData.GUI.Properties {
    public partial class Resources {
        
        public static string SettingsConnectionTestResultCorrectTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(38976), resourceCulture);
            }
        }
        
        public static string SettingsConnectionTestResultErrorMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39060), resourceCulture);
            }
        }
        
        public static string SettingsConnectionTestResultErrorTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39144), resourceCulture);
            }
        }
        
        public static string SettingsConnectionTestStart {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39224), resourceCulture);
            }
        }
        
        public static string SettingsCoordinatesFolderPath {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39282), resourceCulture);
            }
        }
        
        public static string SettingsDialogDescriptionCliplist {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39344), resourceCulture);
            }
        }
        
        public static string SettingsDialogDescriptionCoordinates {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39414), resourceCulture);
            }
        }
        
        public static string SettingsDialogDescriptionMasterdata {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39490), resourceCulture);
            }
        }
        
        public static string SettingsDialogDescriptionModules {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39564), resourceCulture);
            }
        }
        
        public static string SettingsDialogDescriptionPinStatus {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39632), resourceCulture);
            }
        }
        
        public static string SettingsDialogDescriptionVariants {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39704), resourceCulture);
            }
        }
        
        public static string SettingsDiscard {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39774), resourceCulture);
            }
        }
        
        public static string SettingsExportSynchronizeMasterDataFiles {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39808), resourceCulture);
            }
        }
        
        public static string SettingsFolderNotFound {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39892), resourceCulture);
            }
        }
        
        public static string SettingsFolderNotUnique {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39940), resourceCulture);
            }
        }
        
        public static string SettingsGeneralLogDebugOpenLogPath {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(39990), resourceCulture);
            }
        }
        
        public static string SettingsHeaderExport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40062), resourceCulture);
            }
        }
        
        public static string SettingsHeaderImport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40106), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineClipPositioning {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40150), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineFilePaths {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40216), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineImport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40270), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineLogDebug {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40318), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineScanner {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40370), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineSeparators {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40420), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineServiceUri {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40476), resourceCulture);
            }
        }
        
        public static string SettingsHeadlineTeaching {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40532), resourceCulture);
            }
        }
        
        public static string SettingsLogDebugLogPath {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40584), resourceCulture);
            }
        }
        
        public static string SettingsLogDebugMinLogLevel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40634), resourceCulture);
            }
        }
        
        public static string SettingsModulesFolderPath {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40692), resourceCulture);
            }
        }
        
        public static string SettingsOpenFileDialogFilter {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40746), resourceCulture);
            }
        }
        
        public static string SettingsPinStatusFolderPath {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40806), resourceCulture);
            }
        }
        
        public static string SettingsRS232Badrate {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40864), resourceCulture);
            }
        }
        
        public static string SettingsRS232ComPort {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40908), resourceCulture);
            }
        }
        
        public static string SettingsRS232Databits {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40952), resourceCulture);
            }
        }
        
        public static string SettingsRS232DeviceName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(40998), resourceCulture);
            }
        }
        
        public static string SettingsRS232Enabled {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41048), resourceCulture);
            }
        }
        
        public static string SettingsRS232Handshake {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41092), resourceCulture);
            }
        }
        
        public static string SettingsRS232Headline {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41140), resourceCulture);
            }
        }
        
        public static string SettingsRS232NameError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41186), resourceCulture);
            }
        }
        
        public static string SettingsRS232Parity {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41234), resourceCulture);
            }
        }
        
        public static string SettingsRS232PortNameError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41276), resourceCulture);
            }
        }
        
        public static string SettingsRS232Receiving {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41332), resourceCulture);
            }
        }
        
        public static string SettingsRS232Startbits {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41380), resourceCulture);
            }
        }
        
        public static string SettingsRS232Stopbits {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41428), resourceCulture);
            }
        }
        
        public static string SettingsSave {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41474), resourceCulture);
            }
        }
        
        public static string SettingsScannerAddChar {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41502), resourceCulture);
            }
        }
        
        public static string SettingsScannerApplySequence {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41550), resourceCulture);
            }
        }
        
        public static string SettingsScannerASCII {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41610), resourceCulture);
            }
        }
        
        public static string SettingsScannerClearChars {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41654), resourceCulture);
            }
        }
        
        public static string SettingsScannerIsEnabled {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41708), resourceCulture);
            }
        }
        
        public static string SettingsScannerNewLine {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41760), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorComma {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41808), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorErrorDefined {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41856), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorErrorDifferent {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41918), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorErrorIllegalSeparator {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(41984), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorErrorLenght {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(42064), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorNotSelected {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(42124), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorOther {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(42184), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorSemicolon {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(42232), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorTabstop {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(42288), resourceCulture);
            }
        }
        
        public static string SettingsSeparatorWhitespace {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(42340), resourceCulture);
            }
        }
        
        public static string SettingsServiceUri {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(global::StringLookup.StringTable.Get(42398), resourceCulture);
            }
        }
    }
}
