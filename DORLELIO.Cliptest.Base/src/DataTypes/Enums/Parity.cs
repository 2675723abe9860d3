/*
 * Serial parity modes None to Space, numbered 0 to 4.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum Parity : int
{
    [Description("None")] None,
    [Description("Odd")] Odd,
    [Description("Even")] Even,
    [Description("Mark")] Mark,
    [Description("Space")] Space,
}
