/*
 * Asks the node at address for its output channel states; the ID and payload come from
 * ReadMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadOutputChannelsMessage : ReadMessage
    {
        public ReadOutputChannelsMessage(NodeAddress address) : base(address, ReadRequestCode.OutputChannels)
        {
        }
    }
}
