/*
 * Marks a channel's direction, with output as 0x00 and input as 0x01.
 */
namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum IOType
    {
        Output = 0x00,
        Input = 0x01
    }
}
