/*
 * Wraps a received ID and payload in a Message without decoding either.
 */
namespace DORLELIO.Library.DeviceCommunication.Ret
{
    public class UnexpectedMessage : Message
    {
        public UnexpectedMessage(uint id, byte[] data) : base(id, data)
        {
        }
    }
}
