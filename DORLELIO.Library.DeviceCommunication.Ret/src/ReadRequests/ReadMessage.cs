/*
 * Builds read requests with ID 0x010000 and Base in bits 8 to 15, so base 0x12 gives 0x011200; the
 * payload is L1, L2, L3 and the request code.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public abstract class ReadMessage : Message
    {
        public ReadMessage(NodeAddress address, ReadRequestCode readRequestCode) : base((uint)0x010000 | ((uint)(address.Base) << 8), new byte[] { address.L1, address.L2, address.L3, (byte)readRequestCode })
        {
        }
    }
}
