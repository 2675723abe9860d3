/*
 * Reads an input channel's number and state from payload bytes 4 and 5 and lists them in ToString.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret
{
    public class InputChannelEventMessage : EventMessage
    {
        // Properties //

        public ushort Channel
        {
            // Only byte 4 is read, so values above 255 cannot appear despite the ushort type; the
            // base constructor's zero padding keeps index 4 readable for short payloads.
            get { return _data[4]; }
        }

        public ChannelState State
        {
            get { return (ChannelState)_data[5]; }
        }

        // Constructors //

        public InputChannelEventMessage(NodeAddress address, byte[] data)
            : base(address, data)
        {
        }

        // Public methods //

        public override string ToString()
        {
            return base.ToString("Channel", Channel, "State", State);
        }
    }
}
