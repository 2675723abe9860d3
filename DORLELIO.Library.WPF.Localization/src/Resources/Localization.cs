// Written for the build (missing from the first commit): the texts the Service Configurator's views (044) show by x:Static.
namespace DORLELIO.Library.WPF.Localization.Resources
{
    /// <summary>
    /// Each property returns a fixed English text instead of looking it up through a resource
    /// manager, so these texts stay the same under every UI culture; XAML can reach them through
    /// x:Static because they are static.
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// Unlike the other names, this one has no Localization_RSC prefix; x:Static references
        /// must spell every name exactly as declared here.
        /// </summary>
        public static string Globals_String_Choose => "Choose";
        public static string Localization_RSC_GridButtonAdd => "Add";
        public static string Localization_RSC_GridTitle_EventAddress => "Event address";
        /// <summary>
        /// The lower-case t in Gridtitle here and on the next line differs from GridTitle above,
        /// and XAML references must use the same casing.
        /// </summary>
        public static string Localization_RSC_Gridtitle_HostAlias => "Host alias";
        public static string Localization_RSC_Gridtitle_Hostname => "Host name";
        public static string Localization_RSC_String_configLocation => "Configuration file";
        public static string Localization_RSC_String_eventMapping => "Event mapping";
        public static string Localization_RSC_String_eventMappingList => "Event mapping list";
        public static string Localization_RSC_String_purgeConfiguration => "Purge configuration";
        public static string Localization_RSC_String_selectedService => "Selected service";
        public static string Localization_RSC_String_serviceHint => "The configuration of the selected service is loaded after the password check.";
        public static string Localization_RSC_String_standardConfiguration => "Standard configuration";
        public static string Localization_RSC_String_tbPassword => "Password";
    }
}
