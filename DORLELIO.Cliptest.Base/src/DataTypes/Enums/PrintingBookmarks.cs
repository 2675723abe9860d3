/*
 * Lists the printing bookmarks, grouped into header, critical event, clip, scan, current time,
 * test time and clip count blocks. The members are numbered by position from Order (0), so
 * inserting a name in the middle shifts every later value.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
public enum PrintingBookmarks : int
{
    // Header
	Order,
	/// <summary>
	/// Each raw bookmark sits right after its plain one; for example, Order is 0 and OrderRaw is 1.
	/// </summary>
	OrderRaw,
	OrderType,
	Board,
	BoardRaw,
	Steering,
	Workplace,
	ANLIE,
	ProcessState,
	TestType,
	Result,
	ResultBinary,
	ID,
	_NOW_,
    VariantComment,
	VariantParameter,
	Operator,
    TableName,

	// Critical Event
	CriticalEventClipAddress,
	/// <summary>
	/// The critical event block runs from CriticalEventClipAddress (18) to CriticalEventTrigger
	/// (29).
	/// </summary>
	CriticalEventClipLED,
	CriticalEventClipDescription,
	CriticalEventClipX,
	CriticalEventClipY,
	CriticalEventMessage,
	CriticalEventComment,
	CriticalEventIsAcknowledged,
	CriticalEventOperator,
	CriticalEventTimestamp,
	CriticalEventAckTimestamp,
    CriticalEventTrigger,

	// Clip
	ClipLED,
	/// <summary>
	/// The clip block runs from ClipLED (30) to ClipGroup (40).
	/// </summary>
	ClipState,
	ClipX,
	ClipY,
	ClipAddress,
	ClipPressCount,
	ClipPressTime,
	ClipReleaseTime,
	ClipDescription,
    ClipName,
	ClipGroup,

	// Scan
	Scan,
	/// <summary>
	/// Each ScanN is followed by its ScanNRaw, so Scan1 is 42 and Scan5Raw is 51.
	/// </summary>
	Scan1,
	Scan1Raw,
	Scan2,
	Scan2Raw,
	Scan3,
	Scan3Raw,
	Scan4,
	Scan4Raw,
	Scan5,
	Scan5Raw,
	CustomScan,

	// CurrentTime
	CtYear,
	/// <summary>
	/// The current-time parts run from CtYear (53) to CtShortYear (59).
	/// </summary>
	CtMonth,
	CtDay,
	CtHour,
	CtMinute,
	CtSecond,
	CtShortYear,

	// Time of Test
	StartTime,
	/// <summary>
	/// StartTime is 60 and FinishTime is 61.
	/// </summary>
	FinishTime,

	// Clipcount
	ClipCountAll,
	/// <summary>
	/// After the clip counts, the list holds further test data with no block marker, up to
	/// ScanWorkplace (89).
	/// </summary>
	ClipCountNio,
	ClipCountIo,
	TestAsXml,
	Login,
	LoginRaw,
	ElapsedTime,
	RemainingTime,
	Canceled,
	CanceledBinary,
	Skipped,
	SkippedBinary,
	Note,
	Note1,
	Note2,
	Note3,
	Note4,
	Note5,
	Data,
	/// <summary>
	/// VariantParameter1 to VariantParameter5 are 81 to 85, separate from the header's single
	/// VariantParameter (15).
	/// </summary>
	VariantParameter1,
	VariantParameter2,
	VariantParameter3,
	VariantParameter4,
	VariantParameter5,
	ScanData,
	ScanDataRaw,
	ScanPrefix,
	ScanWorkplace,

	// Printout of the printing plug-in (040): appended, so no earlier value changes
	PrintoutTimestamp, TestBackgroundImageFile, TestLogoImageFile, ImageFile0, ImageFile1, ImageFile2, ImageFile3, ImageFile4,
	/// <summary>
	/// PrintoutTimestamp is 90, and each later name counts on by one up to ClipTestState (128),
	/// well below the ViewClient names that start at 5000.
	/// </summary>
	VisualObjectANLIE, BoardTitle, TestCount, TestResult, TestDialogText, TestState, TestEnd, TestStart, BoardBaugruppe,
	VisualObjectBezeichnung, VariantBezeichnung, DateOfOrigin, AuthorOfOrigin, DateOfLastModification, AuthorOfLastModification,
	OperatorLogtext, DebugLogText, UsernameLastTeachStop, VisualObjectSteuerung, TestNotes, TestUserlevel, TestUser, TestDorlelioPC,
	TestRob, TestArea, ScanBarcode, TestNote, CriticalEventType, CriticalEventAcknowledged, CriticalEventAcknowledgedTimestamp, ClipTestState,
    // names used by the ViewClient (002)
    ClipsCount = 5000, Date, Date_Day, Date_Hour, Date_Minute, Date_Month, Date_Second, Date_Year, DoneClipsCount, Duration, DurationMs, OrderNumber, PieceMark, ScannerData, TestProgress, TestResultString, TestStateString, Time, TimeMs, TimeS, Username,
}
