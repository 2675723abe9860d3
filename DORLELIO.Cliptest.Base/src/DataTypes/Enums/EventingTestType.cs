/*
 * Eventing test kind. ClipTest is 1 and EmptyTest is 2, while All and NONE are both -1, so the
 * value 0 names no member.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum EventingTestType : int
{
    [Description("All")] All = -1,
    [Description("ClipTest")] ClipTest = 1,
    [Description("EmptyTest")] EmptyTest = 2,
    NONE = All,
    // names used by the ViewClient (002)
    Empty = 100, Normal,
}
