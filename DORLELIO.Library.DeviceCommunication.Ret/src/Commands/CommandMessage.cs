/*
 * Base class for addressed node commands, which fills in the frame identifier and the four header
 * bytes.
 */
using DORLELIO.Library.BusCommunication.CAN;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using System;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;


namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
    public abstract class CommandMessage : Message
    {

        /// <summary>
        /// The shift binds tighter than the OR, so a node Base of 2 gives the identifier 0x10201.
        /// Data bytes 0 to 2 are L1 to L3, and byte 3 is the request code.
        /// </summary>
        public CommandMessage(NodeAddress address, CommandRequestCode commandRequestCode) : base(0x10001u | (uint)address.Base << 8, new Byte[] {address.L1, address.L2, address.L3 , (byte)commandRequestCode })
        {
        }   
    }
}
