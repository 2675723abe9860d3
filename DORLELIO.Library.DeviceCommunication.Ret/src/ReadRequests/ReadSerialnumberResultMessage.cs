/*
 * Reads a serial-number reply, taking the number from payload bytes 4 to 7 through BitConverter,
 * so in the machine's byte order.
 */
using System;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadSerialnumberResultMessage : ReadResultMessage
    {
        public ReadSerialnumberResultMessage(NodeAddress address, byte[] data) : base(address, data) { }

        public uint SerialNumber { get { return System.BitConverter.ToUInt32(_data, 4); } }

        public override string ToString()
        {
            return base.ToString("SerialNumber", SerialNumber);
        }
    }
}
