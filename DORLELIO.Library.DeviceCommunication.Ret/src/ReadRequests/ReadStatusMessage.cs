/*
 * Asks the node at address for its status word; the ID and payload come from ReadMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadStatusMessage : ReadMessage
    {
        public ReadStatusMessage(NodeAddress address) : base(address, ReadRequestCode.Status)
        {
        }
    }
}
