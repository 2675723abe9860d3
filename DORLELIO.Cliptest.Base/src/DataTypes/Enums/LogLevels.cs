using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
/// <summary>
/// Values rise from Trace 0 to Off 6; Info displays as Information.
/// </summary>
public enum LogLevels : int
{
    [Description("Trace")] Trace,
    [Description("Debug")] Debug,
    [Description("Information")] Info,
    [Description("Warning")] Warn,
    [Description("Error")] Error,
    [Description("Fatal")] Fatal,
    [Description("Off")] Off,
    // Names of the same levels used by callers of other versions
    Verbose = Trace, TRACE = Trace, LOGLEV_TRACE = Trace, logVERBOSE = Trace, VerboseDebug = Trace, DebugAll = Trace, Researching = Trace,
    DEBUG = Debug, DEBUGLogging = Debug, DebugMajor = Debug, L_DEBUG = Debug, logDEBUG = Debug, MONITOR = Debug,
    Information = Info, INFORMATION = Info, INFO = Info, INF = Info, Notice = Info, LOG_LEVEL_INFO = Info, LOG_LEVEL_REGULAR = Info, logINFO = Info, logInfo = Info,
    Warning = Warn, WARNING = Warn, WARN = Warn, L_WARN = Warn, LOGLEVEL_WARN = Warn, LOG_LEVEL_WARNING = Warn, logWARN = Warn, logWARNING = Warn,
    ERROR = Error, ERR = Error, ErrorLine = Error, Exception = Error, L_ERROR = Error, LOGLEV_ERROR = Error, LOGLEVEL_ERROR = Error, LOG_LEVEL_ERROR = Error, logERROR = Error, logError = Error, logException = Error,
    FATAL = Fatal, FatalError = Fatal, Critical = Fatal, Panic = Fatal, Firefighting = Fatal, LOGLEV_FATAL = Fatal, LogLevel_Fatal = Fatal, logFATAL = Fatal,
    // names used by the backends (042)
    TimeStamp = Debug, Duration = Debug,
    // names used by the SignalR client (011)
    Success = Info,
}
