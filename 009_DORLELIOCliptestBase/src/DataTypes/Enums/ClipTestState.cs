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
    // names used by the backends (042)
    OK = Ok, Successful = Ok, Error = NotTested, Failed = Missing, Bad = Missing, Defekt = Missing, NotFinished = NotTested, Allowed = NotTested, Invalid = NotTested, Unknown = NotTested, Init = NotTested,
    // Names used by the production interfaces (026, 028)
    Passed = Ok, False = OutOfGauge + 1, Disabled, Unused, Unplugged, Clear, Bypassed, NotEqualOrMore, BrokenOrMore, Batterie_schwach, NeedsRetest,
    // Names used by the eventing providers (023)
    SkipClip, SkipClipSerialNumber,
    UntestableClip, DuplicateClip, NotConfigured = Unconfigured,
    Übergang = NeedsRetest + 1,
    // names used by the GUIs (010)
    Fault = Missing, GroupOK = GroupOk, Needless = NeedlessPressed, None = Übergang + 1, Testing, TestingFault, TestOk, TestFault, Dangerous, NotMachanical,
    // names used by the production interfaces II (029, 034)
    BatteryLow = Batterie_schwach, NOK = Missing, Skipped = SkipClip,
    Forced = NotMachanical + 1, Innumerable, Isolation, MissComp, TestCancelled, Fixed,
    // names used by the web pages (047)
    Fail = Missing, OkOnRetest = 2000,
    // names used by the ViewClient (002)
    IO = Ok, NIO = Missing, Pass = Ok, Aborted = 3000, BarcodeLeft, Check, ClipLeft, Defect, Docked, Group, Idle, InProgress, Insert, Inserted, Maintenance, MissingInConfiguration, NL, NLNIO, Nla, Open, OutOfService, Scrap, UNCF, UnExpected, Warning, Prepared, Canceled,
    GROUP_OK = GroupOk, NEEDLESS = Needless,
}
