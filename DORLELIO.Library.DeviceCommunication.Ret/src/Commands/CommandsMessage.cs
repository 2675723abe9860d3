/*
 * Builds broadcast frames that address a node by serial number instead of NodeAddress, always with
 * ID 0x01FF01. The base class puts the serial number in bytes 0 to 3 and the request code in byte
 * 4. The set-address-offset command adds its offset in byte 5.
 */
using System;
using System.Text;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
    public abstract class BroadcastCommandMessage : Message
    {
        public BroadcastCommandMessage(uint serialNumber, BroadcastCommandRequestCode commandRequestCode) : base(0x01FF01)
        {
            Array.Copy(BitConverter.GetBytes(serialNumber), 0, _data, 0, 4);
            _data[4] = (byte)commandRequestCode;
        }
    }

    public class BroadcastCommandSetAddressOffsetMessage : BroadcastCommandMessage
    {
        public BroadcastCommandSetAddressOffsetMessage(uint serialNumber, byte addressOffset) : base(serialNumber, BroadcastCommandRequestCode.SetAddressOffset)
        {
            _data[5] = addressOffset;
        }

        public BroadcastCommandSetAddressOffsetMessage(byte[] data) : base(0, BroadcastCommandRequestCode.SetAddressOffset)
        {
            // Overwrites all of the first eight bytes, request code included, so data needs at
            // least eight bytes; SerialNumber then reads bytes 0 to 3 back out of it.
            Array.Copy(data, _data, 8);
        }

        public uint SerialNumber { get { return BitConverter.ToUInt32(_data, 0); } }
        public byte AddressOffset { get { return _data[5]; } }

        public override string ToString()
        {
            return base.ToString("SerialNumber", SerialNumber, "AddressOffset", AddressOffset);
        }
    }
}
