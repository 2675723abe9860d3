/*
 * Names log destinations as ten distinct values, Default 0 to Web 9, plus many aliases that share
 * those values; nearly all aliases equal Default.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Default is zero, so an unset destination equals Default.
/// </summary>
public enum LogDestination : int
{
    /// <summary>
    /// Default is 0, so an unset value lands here, and because so many aliases share 0, ToString on
    /// it may return any of those names.
    /// </summary>
    Default,
    ClipReceiving,
    ClientCommunication,
    Purge,
    ProductionServer,
    Backend,
    Eventing,
    Licensing,
    Printing,
    Web,
    // Names of the same destinations used by callers of other versions
    File = Default, FILE = Default, file = Default, FileOnly = Default, ToFile = Default, LogFile = Default, Logfile = Default, Log = Default, AppLog = Default, MainLog = Default, ProgLog = Default, DefaultLog = Default, FileAndDefaultLog = Default, RuntimeLogfile = Default, V3Log = Default, Logger = Default, Text = Default, Local = Default, BufferViaFile = Default, NextStartupDump = Default, ErrorLogFile = Default, ErrorList = Default, AuditTrail = Default,
    All = Default, ALL = Default, Any = Default, Both = Default, both = Default, Global = Default, AppendedAndGlobal = Default, LOG_AND_UI = Default, FileAndGui = Default, Gui = Default, GUI = Default, Window = Default, MessageBox = Default, MESSAGEBOX = Default, POPUP = Default, NotifyCenter = Default, LoggerViewer = Default, TraceWindow = Default,
    /// <summary>
    /// None, NONE and Off also equal Default, so they pick the default destination rather than
    /// turning logging off.
    /// </summary>
    Console = Default, Debug = Default, Debugger = Default, Trace = Default, LogFileAndDebug = Default, EventLog = Default, FileAndEventLog = Default, None = Default, NONE = Default, Off = Default,
    /// <summary>
    /// Besides Service, these are the only aliases not equal to Default; for example, Database
    /// equals Backend, 5.
    /// </summary>
    Service = Default, Communication = ClientCommunication, Database = Backend, ProductionInterface = ProductionServer,
    ConsoleAndFile = Default,
    User = Default,
}
