/*
 * Adds typed accessors to the partial Resources class. Each property looks up its own name through
 * ResourceManager with resourceCulture on every read, so a missing entry yields what GetString
 * returns for it, null.
 */
namespace DORLELIO.Cliptest.MasterData.GUI.Properties {
    /// <summary>Texts the code reads that none of the Resources pieces declares (written for the build).</summary>
    public partial class Resources {
        /// <summary>
        /// The key string must stay identical to the resource entry's name; renaming one without
        /// the other breaks the lookup.
        /// </summary>
        public static string ClipPositioningViewModel_ClipOrderSavingHelperMethod_PositioningOfSelectedClipFailed => ResourceManager.GetString("ClipPositioningViewModel_ClipOrderSavingHelperMethod_PositioningOfSelectedClipFailed", resourceCulture);
        public static string DialogsProgressTitleLoadingMasterdata => ResourceManager.GetString("DialogsProgressTitleLoadingMasterdata", resourceCulture);
        public static string DialogsProgressMessageLoadingMasterdata => ResourceManager.GetString("DialogsProgressMessageLoadingMasterdata", resourceCulture);
        public static string SAPImportFileDialogFilter => ResourceManager.GetString("SAPImportFileDialogFilter", resourceCulture);
    }
}
