using System.Reflection;
using DORLELIO.Library.Settings;

namespace DORLELIO.Library.WPF.Localization.Backend.Xliff
{
    /// <summary>
    /// Class that is to be used as a base class for settings contained in a file, may be directly used.
    /// </summary>
    public class Settings : SettingsBase
    {
        /// <summary>
        /// Company folder of the localization management.
        /// </summary>
        public const string LocalizationCompanyFolder = "Contoso GmbH";
        /// <summary>
        /// Folder of the localization management.
        /// </summary>
        public const string LocalizationFolder = "Localization";
        /// <summary>
        /// Backing field for the document directory.
        /// </summary>
        private string _documentDirectory = default!;
        /// <summary>
        /// Backing field for the application folder.
        /// </summary>
        private static string _applicationFolder = default!;

        /// <summary>
        /// Document directory.
        /// </summary>
        [Setting]
        public string DocumentDirectory
        {
            get
            {
                // An empty or missing setting falls back to a per-machine path built from common
                // application data, the company folder, the application folder, the localization
                // folder and the translations folder.
                if (string.IsNullOrEmpty(_documentDirectory))
                {
                    // If TranslationsFolder is null, Path.Combine throws, so this default needs
                    // that setting to be present.
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), LocalizationCompanyFolder, ApplicationFolder, LocalizationFolder, TranslationsFolder);
                }

                return _documentDirectory;
            }
            set
            {
                _documentDirectory = value;
            }
        }

        /// <summary>
        /// Application folder.
        /// </summary>
        [Setting]
        public static string ApplicationFolder
        {
            get
            {
                // Static, so one value is shared by every Settings instance; the backend sets it
                // before reading the file.
                if (string.IsNullOrEmpty(_applicationFolder))
                {
                    // Without an explicit value, the name of this backend's own assembly is used,
                    // not the host application's.
                    return Assembly.GetExecutingAssembly().GetName().Name;
                }

                return _applicationFolder;
            }
            set
            {
                _applicationFolder = value;
            }
        }

        /// <summary>
        /// Search pattern that determines which files in the <see cref="DocumentDirectory"/> to use for translations.
        /// </summary>
        [Setting("*.xlf")]
        public string? SearchPattern { get; set; }

        /// <summary>
        /// Extension (without the dot!) that is used when a new file is created.
        /// </summary>
        [Setting("xlf")]
        public string? DefaultExtension { get; set; }

        /// <summary>
        /// Name of the folder that contains the translations of the application.
        /// </summary>
        [Setting("Translations")]
        public string? TranslationsFolder { get; set; }
    }
}
