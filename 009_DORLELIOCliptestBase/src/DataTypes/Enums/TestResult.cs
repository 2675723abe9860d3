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
}
