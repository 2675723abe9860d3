using System.ComponentModel;

namespace DORLELIO.Library.Logging
{
    /// <summary>
    /// Values rise from Trace 0 to Off 6, in the order of NLog's levels.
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
    }
}
