/*
 * Asks the node at address for its input channel states; the ID and payload come from ReadMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadInputChannelsMessage : ReadMessage
    {
        public ReadInputChannelsMessage(NodeAddress address) : base(address, ReadRequestCode.InputChannels)
        {
        }
    }
}
