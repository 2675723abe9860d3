/*
 * Builds event message ids by OR-ing 0x00010002 with address.Base shifted into the second byte;
 * Base 0x05 gives 0x00010502.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret
{
    public abstract class EventMessage : Message
    { 
        // Constructors //

        public EventMessage(NodeAddress address, byte[] data)
            : base(0x00010002u | (uint)address.Base << 8, data)
        {
        }
    }
}
