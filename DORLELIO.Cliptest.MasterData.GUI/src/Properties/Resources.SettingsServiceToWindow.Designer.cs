namespace DORLELIO.Cliptest.MasterData.GUI.Properties {
    public partial class Resources {
        
        public static string SettingsServiceURIError {
            get {
                return ResourceManager.GetString("SettingsServiceURIError", resourceCulture);
            }
        }

        public static string SettingsTeachingMaxPressTime {
            get {
                return ResourceManager.GetString("SettingsTeachingMaxPressTime", resourceCulture);
            }
        }

        public static string SettingsTeachingMinPressCount {
            get {
                return ResourceManager.GetString("SettingsTeachingMinPressCount", resourceCulture);
            }
        }

        public static string SettingsTeachingMinPressTime {
            get {
                return ResourceManager.GetString("SettingsTeachingMinPressTime", resourceCulture);
            }
        }

        public static string SettingsTeachingPressCountTimeout {
            get {
                return ResourceManager.GetString("SettingsTeachingPressCountTimeout", resourceCulture);
            }
        }

        public static string SettingsVariantsFolderPath {
            get {
                return ResourceManager.GetString("SettingsVariantsFolderPath", resourceCulture);
            }
        }

        public static string StartupServiceUriErrorMessage {
            get {
                return ResourceManager.GetString("StartupServiceUriErrorMessage", resourceCulture);
            }
        }

        public static string StartupServiceUriErrorTitle {
            get {
                return ResourceManager.GetString("StartupServiceUriErrorTitle", resourceCulture);
            }
        }

        public static string TitleBarMenu {
            get {
                return ResourceManager.GetString("TitleBarMenu", resourceCulture);
            }
        }
        
        public static string UnsavedChangesDiscardMessage {
            get {
                return ResourceManager.GetString("UnsavedChangesDiscardMessage", resourceCulture);
            }
        }

        public static string UnsavedChangesQuestionTitle {
            get {
                return ResourceManager.GetString("UnsavedChangesQuestionTitle", resourceCulture);
            }
        }
        
        public static string WindowClipExchangeClickTitle {
            get {
                return ResourceManager.GetString("WindowClipExchangeClickTitle", resourceCulture);
            }
        }
        
        public static string WindowClipExchangeManualTitle {
            get {
                return ResourceManager.GetString("WindowClipExchangeManualTitle", resourceCulture);
            }
        }
    }
}
