/*
 * Names dashboard control kinds as flags, each a distinct bit of an int.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

[Flags]
public enum DashboardControlType : int
{
    /// <summary>
    /// Animation is 0, so it is what a value with no bits set reads as, and HasFlag(Animation) is
    /// true for any value.
    /// </summary>
    Animation = 0x0000,
    ImageLayout = 0x0001,
    ListLayoutFlex = 0x0002,
    Scan = 0x0004,
    Text = 0x0008,
    Progress = 0x0010,
    Image = 0x0020,
    Logo = 0x0040,
    NextScan = 0x0080,
    Counter = 0x0100,
    Chart = 0x0200,
    Web = 0x0400,
    ListLayoutSpeed = 0x0800,
    // names used by the ViewClient (002)
    Barcode = 0x1000, BarcodeScanner = 0x2000, Browser = 0x4000, ColorGraph = 0x8000, Compare = 0x10000, Grid = 0x20000, NarrowGrid = 0x40000, NarrowProgress = 0x80000, Scanner = 0x100000, Timer = 0x200000,
}
