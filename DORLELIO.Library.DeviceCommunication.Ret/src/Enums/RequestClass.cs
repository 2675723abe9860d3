/*
 * Byte codes for the class of a request or reply, each with a Description text.
 */
using System;
using System.ComponentModel;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum RequestClass : Byte
    {
        [Description("Read")]
        Read = 0x00,

        /// <summary>
        /// A result code is its request code plus 0x10: Read 0x00 gives ReadResult 0x10, and
        /// Command 0x01 gives CommandResult 0x11.
        /// </summary>
        [Description("ReadResult")]
        ReadResult = 0x10,

        [Description("Command")]
        Command = 0x01,

        [Description("CommandResult")]
        CommandResult = 0x11,

        /// <summary>
        /// Broadcast members reuse the values of Read, Command and CommandResult, so a value alone
        /// cannot tell which of two names was meant.
        /// </summary>
        [Description("ReadBroadcast")]
        ReadBroadcast = 0x00,

        [Description("CommandBroadcast")]
        CommandBroadcast = 0x01,

        [Description("CommandBroadcastResult")]
        CommandBroadcastResult = 0x11,

        [Description("Event")]
        Event = 0x02
    }
}
