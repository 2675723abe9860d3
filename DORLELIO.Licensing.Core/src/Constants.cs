/*
 * Shared string constants for license file names, search patterns, the open-dialog filter and
 * folder names, plus two internal helpers that return fixed boolean values.
 */
namespace DORLELIO.Licensing.Core
{
    public class Constants
    {
        public const string LicenseFileName = "dorlelio.lic";

        public const string LicenseFileExtension = "lic";

        public const string LicenseFileSearchPattern = "*.lic";

        /// <summary>
        /// Uses the "description|pattern" pair format that file dialog Filter properties expect.
        /// </summary>
        public const string LicenseFileDialogFilter = "License Files (*.lic)|*.lic";

        /// <summary>
        /// The {0} is a composite format slot, so string.Format with "en" gives "about_en.txt".
        /// </summary>
        public const string AboutFileName = "about_{0}.txt";

        public const string UpgradeToolFileName = "DORLELIO.Licensing.UpgradeTool.exe";

        public const string UpgradeToolFolderName = "UpgradeTool";

        public const string CompanyFolder = "Example Vendor";

        public const string LicensingFolder = "DORLELIO.Licensing";

        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }
    }
}
