/*
 * Holds fixed English prompts for the plug-in's folder selection dialogs; each getter returns the
 * same literal on every read, with no culture lookup.
 */
namespace DORLELIO.Cliptest.Interface.ZALTATEC.Properties
{
    // The plug-in's strings (no .resx in the repo).
    internal static class Resources
    {
        internal static string SettingsDialogDescriptionModuleList => "Select the folder of the module lists";
        internal static string SettingsDialogDescriptionReportPath => "Select the folder for the reports";
        internal static string SettingsDialogDescriptionBoardInformation => "Select the folder of the board information files";
    }
}
