/*
 * Byte-sized LED pattern codes from 0x00 to 0x04, each with a Description text; 0x00 stands for no
 * pattern at all.
 */
using System;
using System.ComponentModel;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum LEDPattern : Byte
    {
        [Description("No Pattern")]
        NoPattern = 0x00,

        [Description("Pattern 1")]
        Pattern1 = 0x01,

        [Description("Pattern 2")]
        Pattern2 = 0x02,

        [Description("Pattern 3")]
        Pattern3 = 0x03,

        [Description("Pattern 4")]
        Pattern4 = 0x04

    }
}
