using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Unknown is zero, so a default value is Unknown; values follow declared order up to Skip 11.
/// </summary>
public enum ScannerMessageType
{
	[Description("Unknown")] Unknown,
	[Description("Board")] Board,
	[Description("Order")] Order,
	[Description("Abort")] Abort,
	[Description("Modules")] Modules,
	[Description("ModuleList")] ModuleList,
	[Description("Custom")] Custom,
	[Description("ClipTest")] ClipTest,
	[Description("EmptyTest")] EmptyTest,
	[Description("Login")] Login,
	[Description("Logout")] Logout,
	[Description("Skip")] Skip,
	// scan naming a module list file (035)
	[Description("TestModule")] TestModule,
	[Description("EndPrep")] EndPrep,
	[Description("LotNr")] LotNr,
	// scan deleting the comment (eventing, 014)
	[Description("CommentDelete")] COMMENT_DELETE,
	[Description("CommentNew")] COMMENT_NEW,
	[Description("CarrierIn")] CARRIER_IN,
	[Description("CarrierReady")] CARRIER_READY,
	// label scan of the R2D2 interface (036)
	[Description("LabelEt")] LabelEt,
    // names used by the ViewClient (002)
    ASCII = 1000, Admin, Any, Authentication, Board2DCode_PartInfo, Board2DCode_Results, DebugScanner, Request, Scan,
}
