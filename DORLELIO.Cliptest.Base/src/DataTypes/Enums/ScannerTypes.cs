namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Disabled is zero, so a default-initialised setting is Disabled.
/// </summary>
public enum ScannerTypes
{
    Disabled,
    RS232,
    USB,
    // names used by the ViewClient (002)
    None = Disabled, IDH200LF = 100, LaserScannerFensor,
}
