/*
 * Names the input/output modes as 16-bit codes, each with a Description text for display; the high
 * byte holds the mode number.
 */
using System;
using System.ComponentModel;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum IOModel : UInt16
    {
        [Description("Inactive Mode")]
        Inactive = 0x0000,

        [Description("Input/Output Mode 1")]
        IO1 = 0x0100,

        [Description("Input / Output Mode 2")]
        IO2 = 0x0200,


        /// <summary>
        /// Shares high byte 0x02 with IO2 and differs only in the low byte: 0x0201 versus 0x0200.
        /// </summary>
        [Description("FGL Mode")]
        FGL = 0x0201,

        [Description("Dual Input Mode")]
        DualInput = 0x0300,

        [Description("Dual Output Node")]
        DualOutputInput = 0x0400
    }
}
