/*
 * Byte codes for node commands, which CommandMessage writes into data byte 3. Each Description
 * text repeats the member name.
 */
using System.ComponentModel;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum CommandRequestCode : byte
    {
        [Description("EnableLEDPattern")] EnableLEDPattern = 0x04,
        [Description("ConfigIO8")] ConfigIO8 = 0x10,
        [Description("ConfigIO16")] ConfigIO16 = 0x11,
        [Description("SetOutputChannel")] SetOutputChannel = 0x12,
        [Description("SetAddressOffset")] SetAddressOffset = 0x70,
        [Description("Reset")] Reset = 0x71
    }
}
