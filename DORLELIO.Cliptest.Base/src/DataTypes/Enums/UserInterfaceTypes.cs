/*
 * Lists user interface kinds with explicit, consecutive values from 0 to 11, so
 * default(UserInterfaceTypes) is ListInterface.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum UserInterfaceTypes
{
    ListInterface = 0,

    MatrixInterface = 1,

    ImageInterface = 2,

    BELTEZAInterface = 3,

    ClipStateEmptyTestInterface = 4,

    ClipStateClipTestInterface = 5,

    DataGridInterface = 6,

    DashboardInterface = 7,

    // names used by the ViewClient (002)
    Default = 8, Cliptest = 9, BELTEZADowntime = 10, Monitor = 11,
}
