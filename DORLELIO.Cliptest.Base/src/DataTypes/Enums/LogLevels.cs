/*
 * Log levels, rising in severity from Trace (0) to Off (6); Info and Warn are described as
 * Information and Warning.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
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
