/*
 * Byte codes for events that a node reports. The values 0x02 and 0x03 have no name, so casting
 * them yields an unnamed enum value.
 */
using System.ComponentModel;


namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum EventRequestCode : byte
    {
        [Description("StatusEvent")] StatusEvent = 0x00,
        [Description("InputEvent")] InputEvent = 0x01,
        [Description("ConnectionLostEvent")] ConnectionLostEvent = 0x04,
        [Description("ChannelErrorEvent")] ChannelErrorEvent = 0x05,
        [Description("InputChannelEvent")] InputChannelEvent = 0x06,
    }
}
