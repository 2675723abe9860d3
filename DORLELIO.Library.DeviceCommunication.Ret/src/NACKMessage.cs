/*
 * Reads a reply's acknowledge flag from bit 7 of payload byte 3: 0x80 there means NACK, and 0x7F
 * means ACK.
 */
namespace DORLELIO.Library.DeviceCommunication.Ret
{
    public class NACKMessage : Message
    {
        public NACKMessage(uint id, byte[] data) : base(id, data)
        {
        }

        public bool ACK { get { return !NACK; } }
        public bool NACK { get { return (_data[3] & 128) == 128; } }

        public override string ToString() { return base.ToString("ACK", ACK); }
    }
}
