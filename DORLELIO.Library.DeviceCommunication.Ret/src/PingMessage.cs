/*
 * Builds a parameterless ping frame with ID 0x020000 and a fixed eight-byte payload.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret
{
    public class PingMessage : Message
    {
        public PingMessage() : base(0x020000, new byte[8] { 0x00, 0x00, 0x00, 0x01, 0x01, 0x00, 0x00, 0x00 })
        {
        }
    }
}
