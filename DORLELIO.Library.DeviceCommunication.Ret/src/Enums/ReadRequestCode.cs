/*
 * Byte codes naming what a read request asks the device for, each with a Description text equal to
 * its name.
 */
using System;
using System.ComponentModel;


namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum ReadRequestCode : Byte
    {
        [Description("SerialNumber")]
        SerialNumber = 0x00,

        [Description("Status")]
        Status = 0x01,

        [Description("FirmwareVersion")]
        FirmwareVersion = 0x02,

        /// <summary>
        /// Codes jump here from 0x02 to 0x06; 0x03 through 0x05 have no member in this enum.
        /// </summary>
        [Description("InputChannels")]
        InputChannels = 0x06,

        [Description("OutputChannels")]
        OutputChannels = 0x07,

        [Description("ConfigIO8")]
        ConfigIO8 = 0x08,

        [Description("ConfigIO16")]
        ConfigIO16 = 0x09

    }
}
