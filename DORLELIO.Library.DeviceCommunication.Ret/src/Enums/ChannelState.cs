/*
 * Two-bit channel states. Hiz is an alias whose value equals HighZ.
 */
namespace DORLELIO.Library.DeviceCommunication.Ret.Enums
{
    public enum ChannelState : int
    {
        Low = 0,
        High = 1 ,
        HighZ = 2,
        DontCare = 3,
        Hiz = HighZ
    }
}
