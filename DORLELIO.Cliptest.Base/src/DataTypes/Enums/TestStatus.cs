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
    // States that other versions name (production interfaces)
    Canceled = 10, NotSubmitted = 11, Error = 12,
    Stopped = 20, AbortNio, RetestNotAllowed, Processed, Confirmed, Deleted, Critical, Completed, CompletedNIO,
    // names used by the web pages (047)
    Scanning = 200, Init, External,
    // names used by the ViewClient (002)
    PAUSED = 300,
}
