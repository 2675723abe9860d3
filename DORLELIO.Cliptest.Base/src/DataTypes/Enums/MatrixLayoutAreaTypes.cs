using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Excluded is -1, so zero, the default, means Unused.
/// </summary>
public enum MatrixLayoutAreaTypes : short
{
    [Description("Excluded")] Excluded = -1,
    [Description("Unused")] Unused = 0,
    [Description("Used")] Used = 1,
    // names used by the MasterData editor's matrix layout (039): an empty or a clip cell, a cell of a whole excluded
    // row or column, and the cells of rows and columns added at the edges
    [Description("AllExcluded")] AllExcluded = -2,
    [Description("Message")] Message = 2,
    None = Unused, Clip = Used,
}
