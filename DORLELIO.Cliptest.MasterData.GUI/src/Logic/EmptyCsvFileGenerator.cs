namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// Contents of the empty master data tables (gt_masterdata, gt_board, gt_element) that the import folder page creates.
    /// Their column headers are not in the repository, so each table is an empty file.
    /// </summary>
    public class EmptyCsvFileGenerator
    {
        public static EmptyCsvFileGenerator Instance { get; } = new EmptyCsvFileGenerator();

        public string GetFile(string table) => string.Empty;
    }
}
