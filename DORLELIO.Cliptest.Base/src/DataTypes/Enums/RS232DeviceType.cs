/*
 * Kind of RS232 device; Scanner is 0 and None is 2.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum RS232DeviceType
{
    Scanner,
    Receiver,
    None,
    Weightbridge,
    SerialScanner = Scanner,
}
