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
	ACTIVE,
	INACTIVE,
    // names used by the GUIs (010)
    OK,
    // names used by the ViewClient (002)
    Aborted = 100, Delivered, Draw, Empty, Error, FINISHED, Idle, InProduction, NEW, NotOk, Passed, PassedFromCache, Paused, Ready, Warn,
}
