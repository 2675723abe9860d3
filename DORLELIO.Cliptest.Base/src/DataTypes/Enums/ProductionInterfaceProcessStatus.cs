/*
 * Process status codes of the production interface, grouped in decades: the empty test in the 10s,
 * the clip test in the 20s and abort in the 90s. Steps within a group are spaced by two.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ProductionInterfaceProcessStatus : int
{
	Idle = 0,
	EmptyTestStart = 10,
	EmptyTestRunning = 12,
	EmptyTestFinished = 14,
	EmptyTestFinishedCompleted = 16,

	/// <summary>
	/// ClipTestConfirmed (21) is the only odd code among these base values.
	/// </summary>
	ClipTestStart = 20,
	ClipTestConfirmed = 21,
	ClipTestRunning = 22,
	ClipTestFinished = 24,
	ClipTestFinishedCompleted = 26,

	AbortRequested = 90,
	AbortConfirmed = 92,
	AbortFinished = 94,
	// Names used by the production interfaces (027)
	None = Idle, ClipTest = ClipTestStart, Test = EmptyTestStart,
	/// <summary>
	/// pisSKIPPED equals AbortFinished (94).
	/// </summary>
	pisSKIPPED = AbortFinished,
	// names used by the production interfaces II (029-034): DRARIVEX head states, as distinct values
	CliptestConfirmed = ClipTestConfirmed, CliptestFinished = ClipTestFinished, OkScan = ClipTestStart,
	/// <summary>
	/// The head states count on from 100: ContactStatusRequested is 100 and RequestNioError is 108,
	/// then NioScan is 109 through Finished at 121.
	/// </summary>
	ContactStatusRequested = 100, ContactStatusReceived, ContactStatusRequestedNio, ContactStatusRequestedError,
	ClipsToTestRequested, ClipsToTestReceived, ClipsToTestRequestedNio, ClipsToTestRequestedError, RequestNioError,
	NioScan = RequestNioError + 1, Retest, ProcessRequestStarted, TestStarted, OrderComing, RpOrderComing, ClipStart, RpClipStart,
	RpOverallRunning, TestOk, RpTestOk, RpManualSimuDone, Finished,
}
