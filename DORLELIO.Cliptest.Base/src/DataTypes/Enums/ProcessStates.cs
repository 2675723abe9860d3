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
    // Names used by the production interfaces (027)
    Ready = Idle, Starting = StartRequested, Queued = StartConfirmed, ReadyToTest = InProcess, FinishingTest = CompleteRequested,
    // names used by the production interfaces II (029-034)
    Undefined = Idle, Unknown = Idle, GetParameters = StartRequested, BusyWithTestRequest = StartRequested, Processing = InProcess, Testing = InProcess, SendingResult = CompleteRequested,
    Updating = 10, Positive, Finished, Error,
}
