namespace DORLELIO.Cliptest.Interface.SOLVIVIA.Properties
{
    // The plug-in's strings (no .resx in the repo).
    internal static class Resources
    {
        internal static string SettingsDialogDescriptionModuleList => "Select the folder of the module lists";
    }
}
