/*
 * Declares two int-backed enums with no behaviour: one naming the report file's bookmarks and one
 * naming the board's line status values.
 */
namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    /// <summary>Enumerate report file bookmarks</summary>
    public enum ReportBookmarks : int
    {
        /// <summary>
        /// Members have no explicit values, so they number from zero in declaration order;
        /// inserting or reordering one shifts every later number.
        /// </summary>
        Result,
        TestType,
        TestDurationSec,
        CurrentDateTime,
        User,
        Shift,
        IdleTime,
        TimeScanStart,
        TimePrintStart,
        FirstCode,
        TimePlugStart,
        TimeUnplugStart,
        TimeTestEnd,

        BodyClipsBadHolded,
        BodyClipsBadUnholded,
        BodyClipsBadUnholdedCount,

        BodyClipsGoodHolded,
        BodyClipsNotControlled,

        ListBcWj,

        StartListBcBadHolded,
        StartListBcBadHoldedCount,

        StartListBcBadUnholded,
        StartListBcGoodHolded,

        NumberBcTested,
        NumberAllBc,
        BodyClipsRemainingToUnplug,

        ProjectName,
        WorkstationName,

        ProjectTestsFinishedCount,
        ProjectTestsFinishedCountIo,
        ProjectTestsFinishedCountNio,
    }

    /// <summary>Enumarate the current line stops status</summary>
    public enum BoardInformationStatus : int
    {
        /// <summary>
        /// Numbered implicitly from zero, so RoutingTransmitterTest is 0 and Inactive is 4.
        /// </summary>
        RoutingTransmitterTest,
        Cliptest,
        Emptytest,
        LineStop,
        Inactive
    }
}
