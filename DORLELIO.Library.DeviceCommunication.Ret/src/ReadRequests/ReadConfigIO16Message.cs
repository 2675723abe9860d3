/*
 * Asks the node at address for its ConfigIO16 data; the ID and payload come from ReadMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadConfigIO16Message : ReadMessage
    {
        public ReadConfigIO16Message(NodeAddress address) : base(address, ReadRequestCode.ConfigIO16)
        {
        }
    }
}
