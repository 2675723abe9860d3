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
}
