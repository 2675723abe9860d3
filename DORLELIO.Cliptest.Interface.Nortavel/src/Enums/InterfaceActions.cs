/*
 * Lists the four settings groups the settings editor switches between.
 */
namespace DORLELIO.Cliptest.Interface.Nortavel.Enums
{
    public enum InterfaceActions
    {
        StartProcedure,
        CompleteProcedure,
        CompleteTable,
        ClipListTable,
    }
}
