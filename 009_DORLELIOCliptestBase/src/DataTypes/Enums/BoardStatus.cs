using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Backed by short; Unknown is zero, so a default-initialised status reads as Unknown.
/// </summary>
public enum BoardStatus : short
{
	[Description("Unknown")] Unknown,
	[Description("EmptyTest Running")] EmptyTestRunning,
	[Description("EmptyTest Finished")] EmptyTestFinished,
	[Description("ClipTest Running")] ClipTestRunning,
	[Description("ClipTest Finished")] ClipTestFinished
}
