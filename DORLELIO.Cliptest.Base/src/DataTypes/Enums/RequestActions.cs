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
    SetLineEnd = LineStop, BoardShow = ConfirmCriticalEvents,
    ContinueOrEndTest = ShowUnconfiguredClips,
    EnterCrc = InputCrc, EnterPassword = InputPassword, EnterPftLabelScan = InputPftLabelScan, ReprintPftLabel = ConfirmPrintLabel,
    ShowCrcCodeActualStation = ShowCrc, LineStopRequest = LineStop, DialogQuestion = ShowUnconfiguredClips,
    // the unconfigured-clips question of the production interfaces II (030), as 027 asks it
    RequestUserInteraction = ShowUnconfiguredClips,
    // names used by the GUIs (010)
    DisconnectAndClose = LineStop + 1,
    // names used by the ViewClient (002)
    None = 100, NONE = None, Unknown = None, Login, ShowConfirmDialog, ShowDialog, ShowDialogContinueStation, ShowMultilineDialog, ShowRetestDialog,
    ShowCriticalEvent = ConfirmCriticalEvents, ShowPassword = InputPassword,
}
