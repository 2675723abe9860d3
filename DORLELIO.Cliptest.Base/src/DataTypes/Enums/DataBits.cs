/*
 * Serial data bit counts, each value equal to its count; _8 is an alias of DataBits_8.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum DataBits : int
{
    [Description("5")] DataBits_5 = 5,
    [Description("6")] DataBits_6 = 6,
    [Description("7")] DataBits_7 = 7,
    [Description("8")] DataBits_8 = 8,
    // names used by the GUIs (010)
    _8 = DataBits_8,
}
