namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Idle is zero and so the default; values rise in declared order.
/// </summary>
public enum ProcessStates : int
{
    Idle,
    StartRequested,
    StartConfirmed,
    InProcess,
    CompleteRequested,
    WaitingForActionResponse,
}
