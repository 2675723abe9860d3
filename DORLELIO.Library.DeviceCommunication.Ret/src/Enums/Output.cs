/*
 * Selects an output by byte code: A is 0x00, B is 0x01, and 0x02 stands for FGL mode.
 */
using System;
using System.ComponentModel;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum Output : Byte
    {
        [Description("Output A")]
        A = 0x00,

        [Description("Output B")]
        B = 0x01,

        [Description("FGL Mode")]
        FGL = 0x02,
    }
}
