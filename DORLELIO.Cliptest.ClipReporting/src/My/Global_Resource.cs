using System.Globalization;
using System.Resources;

namespace DORLELIO.Cliptest.ClipReporting.My.Resources
{
    // Strings of Global_Resource.resx, as the resource designer writes them.
    internal class Global_Resource
    {
        private static ResourceManager resourceMan;
        internal static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("DORLELIO.Cliptest.ClipReporting.My.Resources.Global_Resource", typeof(Global_Resource).Assembly);
        internal static CultureInfo Culture { get; set; }

        internal static string CtrTotalNumbers_GraphText => ResourceManager.GetString("CtrTotalNumbers_GraphText", Culture);
        internal static string CtrTotalNumbers_MultiColoredBar => ResourceManager.GetString("CtrTotalNumbers_MultiColoredBar", Culture);
        internal static string CtrTotalNumbers_XAxisTitle => ResourceManager.GetString("CtrTotalNumbers_XAxisTitle", Culture);
        internal static string CtrTotalNumbers_YAxisTitle => ResourceManager.GetString("CtrTotalNumbers_YAxisTitle", Culture);
        internal static string FrmDatabaseSettings_DeleteSelectedEntryHead => ResourceManager.GetString("FrmDatabaseSettings_DeleteSelectedEntryHead", Culture);
        internal static string FrmDatabaseSettings_DeleteSelectedEntryText => ResourceManager.GetString("FrmDatabaseSettings_DeleteSelectedEntryText", Culture);
        internal static string FrmDatabaseSettings_ErrorDuringConStringAddingHead => ResourceManager.GetString("FrmDatabaseSettings_ErrorDuringConStringAddingHead", Culture);
        internal static string FrmDatabaseSettings_ErrorDuringConStringAddingText => ResourceManager.GetString("FrmDatabaseSettings_ErrorDuringConStringAddingText", Culture);
        internal static string FrmDatabaseSettings_ErrorDuringConStringDeletionHead => ResourceManager.GetString("FrmDatabaseSettings_ErrorDuringConStringDeletionHead", Culture);
        internal static string FrmDatabaseSettings_ErrorDuringConStringDeletionText => ResourceManager.GetString("FrmDatabaseSettings_ErrorDuringConStringDeletionText", Culture);
        internal static string FrmDatabaseSettings_ErrorDuringConStringEditHead => ResourceManager.GetString("FrmDatabaseSettings_ErrorDuringConStringEditHead", Culture);
        internal static string FrmDatabaseSettings_ErrorDuringConStringEditText => ResourceManager.GetString("FrmDatabaseSettings_ErrorDuringConStringEditText", Culture);
        internal static string FrmDatabaseSettings_NameOfConStringMustUniqueHead => ResourceManager.GetString("FrmDatabaseSettings_NameOfConStringMustUniqueHead", Culture);
        internal static string FrmDatabaseSettings_NameOfConStringMustUniqueText => ResourceManager.GetString("FrmDatabaseSettings_NameOfConStringMustUniqueText", Culture);
        internal static string FrmDatabaseSettings_NoRowSelectedToDeleteHead => ResourceManager.GetString("FrmDatabaseSettings_NoRowSelectedToDeleteHead", Culture);
        internal static string FrmDatabaseSettings_NoRowSelectedToDeleteText => ResourceManager.GetString("FrmDatabaseSettings_NoRowSelectedToDeleteText", Culture);
        internal static string FrmDatabaseSettings_NoRowSelectedToEditHead => ResourceManager.GetString("FrmDatabaseSettings_NoRowSelectedToEditHead", Culture);
        internal static string FrmDatabaseSettings_NoRowSelectedToEditText => ResourceManager.GetString("FrmDatabaseSettings_NoRowSelectedToEditText", Culture);
        internal static string FrmLogin_DatabaseConTextFailedHead => ResourceManager.GetString("FrmLogin_DatabaseConTextFailedHead", Culture);
        internal static string FrmLogin_DatabaseConTextFailedText => ResourceManager.GetString("FrmLogin_DatabaseConTextFailedText", Culture);
        internal static string FrmLogin_DatabaseConTextOKHead => ResourceManager.GetString("FrmLogin_DatabaseConTextOKHead", Culture);
        internal static string FrmLogin_DatabaseConTextOKText => ResourceManager.GetString("FrmLogin_DatabaseConTextOKText", Culture);
        internal static string FrmMain_NewVersionHead => ResourceManager.GetString("FrmMain_NewVersionHead", Culture);
        internal static string FrmMain_NewVersionText => ResourceManager.GetString("FrmMain_NewVersionText", Culture);
        internal static string FrmMain_VersionConflictedHead => ResourceManager.GetString("FrmMain_VersionConflictedHead", Culture);
        internal static string FrmMain_VersionConflictedText => ResourceManager.GetString("FrmMain_VersionConflictedText", Culture);
        internal static string Global_CloseWithoutSaveHead => ResourceManager.GetString("Global_CloseWithoutSaveHead", Culture);
        internal static string Global_CloseWithoutSaveText => ResourceManager.GetString("Global_CloseWithoutSaveText", Culture);
        internal static string Global_ErrorCSVExportHead => ResourceManager.GetString("Global_ErrorCSVExportHead", Culture);
        internal static string Global_ErrorCSVExportText => ResourceManager.GetString("Global_ErrorCSVExportText", Culture);
        internal static string Global_ErrorDuringExportHead => ResourceManager.GetString("Global_ErrorDuringExportHead", Culture);
        internal static string Global_ErrorDuringExportText => ResourceManager.GetString("Global_ErrorDuringExportText", Culture);
        internal static string Global_ErrorDuringReportGenerationHead => ResourceManager.GetString("Global_ErrorDuringReportGenerationHead", Culture);
        internal static string Global_ErrorDuringReportGenerationText => ResourceManager.GetString("Global_ErrorDuringReportGenerationText", Culture);
        internal static string Global_NoDataForExportHead => ResourceManager.GetString("Global_NoDataForExportHead", Culture);
        internal static string Global_NoDataForExportText => ResourceManager.GetString("Global_NoDataForExportText", Culture);
        internal static string Global_NoDataForFilterHead => ResourceManager.GetString("Global_NoDataForFilterHead", Culture);
        internal static string Global_NoDataForFilterText => ResourceManager.GetString("Global_NoDataForFilterText", Culture);
        internal static string Global_SuccessfullExportHead => ResourceManager.GetString("Global_SuccessfullExportHead", Culture);
        internal static string Global_SuccessfullExportText => ResourceManager.GetString("Global_SuccessfullExportText", Culture);
    }
}
