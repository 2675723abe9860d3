/*
 * Flags for node errors that occupy only bits 16 to 31 of a 32-bit value, so one value can report
 * several errors at once. The Description attributes hold readable text for each bit.
 */
using System;
using System.ComponentModel;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    [Flags]
    public enum ErrorFlag : uint
    {
        /// <summary>
        /// This entry needs the unsigned literal 1u, because the int expression 1 &lt;&lt; 31 is
        /// negative and cannot initialise a uint enum member.
        /// </summary>
        [Description("Output OnTime was out of range")] OUTPUT_ON_TIME_OF_OF_RANGE = 1u << 31,
        [Description("Invalid enable output request")] INVALID_ENABLED_OUTPUT_REQUEST = 1 << 30,
        [Description("Unknown Error 1")] UNKNOWN_1 = 1 << 29,
        [Description("Unknown Error 2")] UNKNOWN_2 = 1 << 28,
        [Description("Unknown Error 3")] UNKNOWN_3 = 1 << 27,
        [Description("Unknown Error 4")] UNKNOWN_4 = 1 << 26,
        [Description("Unknown Error 5")] UNKNOWN_5 = 1 << 25,
        [Description("Unknown Error 6")] UNKNOWN_6 = 1 << 24,
        [Description("Unknown Error 7")] UNKNOWN_7 = 1 << 23,
        [Description("Invalid Net Frame Received")] INVALID_NET_FRAME_RECEIVED = 1 << 22,
        [Description("Host queue overflow")] HOST_QUEUE_OVERFLOW= 1 << 21,
        [Description("Unregistered power Target")] UNREGISTERED_POWERING_TARGET= 1 << 20,
        [Description("EEPROM communication error")] EEPROM = 1 << 19,
        [Description("Output queue overflow")] OUTPUT_QUEUE_OVERFLOW = 1 << 18,
        [Description("Input queue overflow")] INPUT_QUEUE_OVERFLOW = 1 << 17,
        [Description("Unknown Error 8")] UNKNOWN_8 = 1 << 16

    }
}
