/*
 * Holds clip group behaviours as flags in an Int64, one bit each, so several can be combined in
 * one value.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

[Flags]
public enum ClipGroupBehaviour : Int64
{
    /// <summary>
    /// Bit 0x0001 is not assigned. For example, ConsistentCliptest | SequentialEmptytest gives
    /// 0x0012.
    /// </summary>
    [Description("None")] None = 0x0000,
    [Description("Consistent Cliptest")] ConsistentCliptest = 0x0002,
    [Description("Consistent Emptytest")] ConsistentEmptytest = 0x0004,
    [Description("Sequential Cliptest")] SequentialCliptest = 0x0008,
    [Description("Sequential Emptytest")] SequentialEmptytest = 0x0010,
    // names used by the ViewClient (002)
    NoSelection = 0,
}
