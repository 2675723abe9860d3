/*
 * Flags for report conditions, stored as long. The bits start at 1 << 1, so bit 0 is never set by
 * a named member.
 */
using System;
using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

[Flags]
public enum TestReportConditions : long
{
    /// <summary>
    /// Never is 0, so HasFlag(Never) is true for every value; compare with == 0 to test for it.
    /// </summary>
    [Description("Never")]
    Never = 0,

    [Description("Cliptest failed")]
    CliptestFailed = 1 << 1,

    [Description("Emptytest failed")]
    EmptytestFailed = 1 << 2,
    
    [Description("Cliptest passed")]
    CliptestPassed = 1 << 3,
    
    [Description("Emptytest passed")]
    EmptytestPassed = 1 << 4,
    // conditions of the AlbeRel print settings (031)
    ShowAll = 1 << 5, IndexReached = 1 << 6, CapacityResultOK = 1 << 7, CapacityResultFail = 1 << 8,
}
