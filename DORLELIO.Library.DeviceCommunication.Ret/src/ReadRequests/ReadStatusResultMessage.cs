/*
 * Reads a status reply by copying payload bytes 4 to 7 into a new NodeStatus on every read of
 * Status, which then decodes them.
 */
using System.Linq;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadStatusResultMessage : ReadResultMessage
    {
        public ReadStatusResultMessage(NodeAddress address, byte[] data) : base(address, data)
        {

        }

        public NodeStatus Status { get { return new NodeStatus(_data.Skip(4).Take(4).ToArray()); } }

        public override string ToString()
        {
            return base.ToString("Status", Status);
        }
    }
}
