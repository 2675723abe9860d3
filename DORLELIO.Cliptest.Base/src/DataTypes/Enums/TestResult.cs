/*
 * IO is 1 and NIO is 0, so default(TestResult) is NIO, not NotSpecified.
 */
using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum TestResult
{
    [Description("IO")]
    IO = 1,

    [Description("NIO")]
    NIO = 0,
    // no result yet (ViewClient 002)
    NotSpecified = -1,
}
