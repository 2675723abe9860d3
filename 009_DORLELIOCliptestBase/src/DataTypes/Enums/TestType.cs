using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Unknown is 0 and therefore the default value.
/// </summary>
public enum TestType
{
    [Description("Unknown")]
    Unknown,

    [Description("ClipTest")]
    ClipTest,

    [Description("EmptyTest")]
    EmptyTest,

    // Names of the same types used by the test modes: clips pressed in (in test), board emptied (out test)
    InTest = ClipTest, OutTest = EmptyTest,
}
