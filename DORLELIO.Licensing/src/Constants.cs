/*
 * Holds the fixed file and folder names for the license file, the about text file and the upgrade
 * tool.
 */
namespace DORLELIO.Licensing
{
    public class Constants
    {
        public const string LicenseFileName = "dorlelio.lic";
        public const string AboutFileName = "about.txt";

        public const string UpgradeToolFileName = "DORLELIO.Licensing.UpgradeTool.exe";
        public const string UpgradeToolFolderName = "UpgradeTool";
    }
}
