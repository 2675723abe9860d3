/*
 * How a receiver is attached: COM port (0) or network UDP (1).
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ReceiverType
{
    ComPort,
    NetworkUdp,
}
