using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// NIO is 0, so default(TestResult) is NIO.
/// </summary>
public enum TestResult
{
    [Description("IO")]
    IO = 1,

    [Description("NIO")]
    NIO = 0,
    Passed = IO, Succeeded = IO, Failed = NIO,
    Success = IO, OK = IO, Pass = IO,
    // names used by the production interfaces II (030-036)
    Error = NIO, NOK = NIO, None = -1,
    // names used by the ViewClient (002)
    NotSpecified = None,
    Ok = IO,
}
