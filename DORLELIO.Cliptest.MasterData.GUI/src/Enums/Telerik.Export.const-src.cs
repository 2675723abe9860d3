/*
 * Declares two enums, export actions and grid kinds, whose values count up from zero.
 */
namespace DORLELIO.Cliptest.MasterData.GUI.Enums
{
    /// <summary>
    /// Members take implicit values, so reordering them changes every numeric value.
    /// </summary>
    public enum ExportActions
    {
        MasterdataBackup,
        ClipExchanged,
        BoardDeleted,
        SapImport,
        ModulesChanged
    }
    public enum GridType
    {
        Clips,
        Boards,
        Variants,
        Modules,
        ClipsToTest,
        OrderTypes
    }
}
