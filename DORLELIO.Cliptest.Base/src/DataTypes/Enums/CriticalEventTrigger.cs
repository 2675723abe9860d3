/*
 * Holds the conditions that raise a critical event as flags; setting both gives 0x0002 | 0x0004 =
 * 0x0006.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

[Flags]
public enum CriticalEventTrigger : Int64
{
    [Description("None")] None = 0x0000,
    [Description("Needless Pressed to Not Pressed")] NeedlessPressedToNotPressed = 0x0002,
    [Description("Test Timeout")] TestTimeout = 0x0004,
}
