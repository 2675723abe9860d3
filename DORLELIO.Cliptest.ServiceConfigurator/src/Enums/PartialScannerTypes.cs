namespace DORLELIO.Cliptest.Service.GUI.Enums;

/// <summary>
/// Die Typen der Scanner für die Teildatenverarbeitung
/// </summary>
public enum PartialScannerTypes
{
    /// <summary>
    /// Disabled is zero, so a default or unset value means no scanner.
    /// </summary>
    Disabled,
    RS232,
}
