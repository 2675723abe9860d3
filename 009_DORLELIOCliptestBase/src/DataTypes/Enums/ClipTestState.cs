using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
/// <summary>
/// Descriptions hold short result codes; for example, Ok shows IO and Missing shows NIO.
/// </summary>
public enum ClipTestState : int
{
    [Description("IO")] Ok,
    [Description("NIO")] Missing,
    [Description("NLIO")] NeedlessNotPressed,
    [Description("NLNIO")] NeedlessPressed,
    [Description("NLUKN")] NeedlessUnknown,
    [Description("UNCNF")] Unconfigured,
    [Description("GRPIO")] GroupOk,
    // States of the test modes (046)
    NotTested, ClipPressedInTest, ClipReleasedInTest, ClipNotPressedInTest, ClipPressedInTestNotTested, Tested, OutOfGauge,
}
