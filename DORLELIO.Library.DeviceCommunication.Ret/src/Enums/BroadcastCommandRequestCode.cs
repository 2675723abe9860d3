/*
 * Request codes for broadcast commands. ConfigIOModel at 0x02 has no counterpart in
 * CommandRequestCode, while the other three members reuse its values.
 */
using System.ComponentModel;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum BroadcastCommandRequestCode : byte
    {
        [Description("ConfigIOModel")]ConfigIOModel = 0x02,
        [Description("EnableLEDPattern")]EnableLEDPattern = 0x04,
        [Description("SetAddressOffset")]SetAddressOffset = 0x70,
        [Description("Reset")]Reset = 0x71
    }
}
