/*
 * Lists the log severities from Trace up to Fatal, then Off; each Description holds a display
 * name, which differs from the member name for Info and Warn.
 */
namespace DORLELIO.Library.BusCommunication.CAN.Logging
{
    using System.ComponentModel;

    /// <summary>
    /// This enum contains all supported log levels.
    /// </summary>
    public enum LogLevels
    {
        [Description("Trace")]
        Trace,

        [Description("Debug")]
        Debug,

        [Description("Information")]
        Info,

        [Description("Warning")]
        Warn,

        [Description("Error")]
        Error,

        [Description("Fatal")]
        Fatal,

        [Description("Off")]
        Off
    }
}
