/*
 * Lists stop-bit settings with the same values as System.IO.Ports.StopBits, so OnePointFive is 3.
 */
using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum StopBits
{
    [Description("One")]
    One = 1,

    [Description("OnePointFive")]
    OnePointFive = 3,

    [Description("None")]
    None = 0,

    [Description("Two")]
    Two = 2,
}
