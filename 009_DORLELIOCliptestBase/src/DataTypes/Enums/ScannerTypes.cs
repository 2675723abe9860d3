namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Disabled is zero, so a default-initialised setting is Disabled.
/// </summary>
public enum ScannerTypes
{
    Disabled,
    RS232,
    USB
}
