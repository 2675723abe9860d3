/*
 * Base for read replies, with ID 0x010010 and Base in bits 8 to 15, so base 0x12 gives 0x011210.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public abstract class ReadResultMessage : Message
    {
        public ReadResultMessage(NodeAddress address, byte[] data) : base((uint)0x010010 | ((uint)(address.Base) << 8), data)
        {

        }
    }
}
