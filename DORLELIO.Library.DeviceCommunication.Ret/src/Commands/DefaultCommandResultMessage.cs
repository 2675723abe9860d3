/*
 * Reply message in which payload bytes 4 to 7 carry a node status.
 */
using DORLELIO.Library.BusCommunication.CAN;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using System;
using System.Linq;

namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
    /// <summary>
    /// A commonly used type of Command-Result message
    /// </summary>
    public abstract class DefaultCommandResultMessage : CommandResultMessage
    {
        public DefaultCommandResultMessage(NodeAddress address, Byte[] data) : base(address, data)
        {
        }

        public NodeStatus Status
        {
            // A new NodeStatus is built from those four bytes on every read.
            get { return new NodeStatus(_data.Skip(4).Take(4).ToArray()); }
        }

        public override string ToString()
        {
            // The label is the literal NodeStatus, not nameof, so it will not follow a property
            // rename.
            return base.ToString("NodeStatus", this.Status);
        }
    }


}
