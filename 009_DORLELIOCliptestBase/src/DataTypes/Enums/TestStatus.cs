namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Created is 0 and therefore the default value.
/// </summary>
public enum TestStatus
{
    Created, 

    Idle,

    Running,

    Finishing,

    Finished,
    Ended = Finished,
    // Names used by the production interfaces
    Registered = Created, Canceled = 10, Aborted = Canceled, NotSubmitted = 11,
    Done = Finished, Undefined = Idle, Waiting = Created, Error = 12, Starting = Running, WaitCompleteCheck = Finishing,
    // Names used by the eventing providers (014, 023)
    TestStarted = Created, TestFinished = Finished, NotOk = Error,
    Queued = Created, Started = Running,
    // names used by the GUIs (010)
    OK = Finished, NOK = Error, Loading = Created, Unknown = Idle,
    // names used by the production interfaces II (029-036)
    Stopped = 20, AbortNio, RetestNotAllowed, Processed, Confirmed, Deleted, Critical, Completed, CompletedNIO,
    COMPLETED = Finished, ABORTED = Canceled, STARTED = Running, STOPED = Stopped, ERROR = Error, TestStopped = Stopped,
    NoTest = Idle, Failed = Error, NotTested = Idle, Cancelled = Canceled,
    // names used by the web pages (047)
    Scanning = 200, Init, External,
    // names used by the ViewClient (002)
    FINISHED = Finished, RUNNING = Running, STOPPED = Stopped, PAUSED = 300,
    Terminated = Canceled, Interrupted = Canceled,
}
