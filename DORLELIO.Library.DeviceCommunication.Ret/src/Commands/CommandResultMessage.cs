/*
 * Base class for replies from a node, whose identifier differs from a command's by bit 0x10.
 */
using DORLELIO.Library.BusCommunication.CAN;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using System;

namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
    public abstract class CommandResultMessage : Message
    {
        /// <summary>
        /// A node Base of 2 gives the identifier 0x10211, and the data array is passed through as
        /// received.
        /// </summary>
        public CommandResultMessage(NodeAddress address, Byte[] data) :
            base(0x10011u | (uint)address.Base << 8, data)
        {
        }
    }
}
