/*
 * Status codes from 0x00 to 0x0F, held in a uint, each with a Description text for display; the
 * range fits in four bits, and every value in it has a named member.
 */
using System.ComponentModel;


namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum OperationStatus : uint
    {
        [Description("Disabled")]
        Disabled = 0x00,

        /// <summary>
        /// Its Description reads Offline, not the member name; Known likewise displays as Online.
        /// </summary>
        [Description("Offline")]
        Unkown = 0x01,

        [Description("Online")]
        Known = 0x02,

        [Description("DUT")]
        DUT = 0x03,

        [Description("LED Mode 1")]
        LEDMode1 = 0x04,

        [Description("LED Mode 2")]
        LEDMode2 = 0x05,

        [Description("LED Mode 3")]
        LEDMode3 = 0x06,

        [Description("LED Mode 4")]
        LEDMode4 = 0x07,

        /// <summary>
        /// Codes 0x08 through 0x0E carry placeholder names and Description texts that show their
        /// hex value.
        /// </summary>
        [Description("Unknown 0x8")]
        Unused_8 = 0x08,

        [Description("Unknown 0x9")]
        Unused_9 = 0x09,

        [Description("Unknown 0xA")]
        Unused_10 = 0x0A,

        [Description("Unknown 0xB")]
        Unused_11 = 0x0B,

        [Description("Unknown 0xC")]
        Unused_12 = 0x0C,

        [Description("Unknown 0xD")]
        Unused_13 = 0x0D,

        [Description("Unknown 0xE")]
        Unused_14 = 0x0E,

        [Description("Error")]
        Error = 0x0F

    }
}
