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
    // States that the production interfaces name (026, 028)
    False = OutOfGauge + 1, Disabled, Unused, Unplugged, Clear, Bypassed, NotEqualOrMore, BrokenOrMore, Batterie_schwach, NeedsRetest,
    Übergang = NeedsRetest + 1,
    // names used by the GUIs (010)
    None = Übergang + 1, Testing, TestingFault, TestOk, TestFault, Dangerous, NotMachanical,
    // names used by the production interfaces II (029, 034)
    Forced = NotMachanical + 1, Innumerable, Isolation, MissComp, TestCancelled, Fixed,
    // Names used by the eventing providers (023)
    SkipClip, SkipClipSerialNumber, UntestableClip, DuplicateClip,
    // names used by the web pages (047)
    OkOnRetest = 2000,
    // names used by the ViewClient (002)
    Aborted = 3000, BarcodeLeft, Check, ClipLeft, Defect, Docked, Group, Idle, InProgress, Insert, Inserted, Maintenance, MissingInConfiguration, NL, NLNIO, Nla, Open, OutOfService, Scrap, UNCF, UnExpected, Warning, Prepared, Canceled,
}
