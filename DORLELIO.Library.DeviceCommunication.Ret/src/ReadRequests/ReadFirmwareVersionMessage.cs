/*
 * Asks the node at address for its firmware version; the ID and payload come from ReadMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadFirmwareVersionMessage : ReadMessage
    {
        public ReadFirmwareVersionMessage(NodeAddress address) : base(address, ReadRequestCode.FirmwareVersion)
        {
        }
    }
}
