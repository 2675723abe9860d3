/*
 * Asks the node at address for its serial number; the ID and payload come from ReadMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadSerialNumberMessage : ReadMessage
    {
        public ReadSerialNumberMessage(NodeAddress address) : base(address, ReadRequestCode.SerialNumber)
        {
        }
    }
}
