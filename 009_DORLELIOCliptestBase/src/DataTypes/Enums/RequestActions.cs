namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Implicit values run from ConfirmCriticalEvents 0 to LineStop 8.
/// </summary>
public enum RequestActions : int
{
    ConfirmCriticalEvents,
    ConfirmPrinting,
    InputCrc,
    InputPassword,
    InputPftLabelScan,
    ConfirmPrintLabel,
    ShowCrc,
    ShowUnconfiguredClips,
    LineStop,
}
