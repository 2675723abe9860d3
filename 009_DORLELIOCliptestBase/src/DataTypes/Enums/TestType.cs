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
    // Names used by the production interfaces
    Cliptest = ClipTest, Empty = EmptyTest, Normal = ClipTest,
    // Names used by the eventing provider (014)
    CliptestRunning = ClipTest,
    None = Unknown, NONE = Unknown, Clip = ClipTest, PRODUCTION = ClipTest, CALIBRATION = EmptyTest,
    SeriesTest,
    CliptestOnBoard = ClipTest, EmptytestNoBoard = EmptyTest, Labeling = 10, Verify = 11,
    // names used by the GUIs (010)
    Emptytest = EmptyTest,
    // names used by the production interfaces II (029-036)
    KSK = ClipTest, EMPTY = EmptyTest, ProductionTest = ClipTest, SeriesCliptest = SeriesTest,
    Assembly = 20, AccessPanel, Armature, Configuration, FunctionTest, Retest, ContactTest,
    // names used by the ViewClient (002)
    Standard = ClipTest,
}
