/*
 * Asks the node at address for its ConfigIO8 data; the ID and payload come from ReadMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadConfigIO8Message : ReadMessage
    {
        public ReadConfigIO8Message(NodeAddress address) : base(address, ReadRequestCode.ConfigIO8)
        {
        }
    }
}
