/*
 * Flags enum with one bit for each of channels 0 to 15 in a 16-bit value, so sets of channels
 * combine with bitwise OR.
 */
using System;

namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    [Flags]
    public enum Channels : UInt16
    {
        None =  0,
        Ch0 = (1 << 0),
        Ch1 = (1 << 1),
        Ch2 = (1 << 2),
        Ch3 = (1 << 3),
        Ch4 = (1 << 4),
        Ch5 = (1 << 5),
        Ch6 = (1 << 6),
        Ch7 = (1 << 7),
        Ch8 = (1 << 8),
        Ch9 = (1 << 9),
        Ch10 = (1 << 10),
        Ch11 = (1 << 11),
        Ch12 = (1 << 12),
        Ch13 = (1 << 13),
        Ch14 = (1 << 14),
        Ch15 = (1 << 15)
    }
}
