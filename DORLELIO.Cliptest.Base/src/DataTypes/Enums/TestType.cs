/*
 * Names test kinds. Unknown is 0, so an unset TestType reads as Unknown. Unassigned members
 * continue from the member before, so SeriesCliptest is 3 and AccessPanel is 21.
 */
using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum TestType
{
    [Description("Unknown")]
    Unknown,

    [Description("ClipTest")]
    ClipTest,

    [Description("EmptyTest")]
    EmptyTest,

    // Types that other versions name (production interfaces)
    SeriesCliptest,
    Labeling = 10, Verify = 11,
    Assembly = 20, AccessPanel, Armature, Configuration, FunctionTest, Retest, ContactTest,
}
