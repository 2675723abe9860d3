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
	[Description("ClipTest Finished")] ClipTestFinished,
	// names used by the backends (042)
	Invalid = Unknown, NotUsed = Unknown, Running = EmptyTestRunning, AutomaticStop = EmptyTestFinished, ManualStop = ClipTestRunning, ReplaceRequired = ClipTestFinished,
	ACTIVE,
	INACTIVE,
	Undefined = Unknown,
    // names used by the GUIs (010)
    Unkown = Unknown, Tested = ClipTestFinished, NA = Unknown, OK = INACTIVE + 1,
    // names used by the ViewClient (002)
    Aborted = 100, Delivered, Draw, Empty, Error, FINISHED, Finished = FINISHED, Idle, InProduction, Inactive = INACTIVE, NEW, None = Unknown, NotOk, Passed, PassedFromCache, Paused, Ready, Warn,
}
