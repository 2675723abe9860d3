/*
 * Reads a firmware version reply whose payload bytes 4 and 5 become the major and minor parts of a
 * Version, so 2 and 7 print as 2.7.
 */
using System;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.ReadRequests
{
    public class ReadFirmwareVersionResultMessage : ReadResultMessage
    {
        public ReadFirmwareVersionResultMessage(NodeAddress address, byte[] data) : base(address, data)
        {
        }

        public Version FirmwareVersion { get { return new Version(_data[4], _data[5]); } }

        public override string ToString()
        {
            return base.ToString("FirmwareVersion", FirmwareVersion);
        }
    }
}
