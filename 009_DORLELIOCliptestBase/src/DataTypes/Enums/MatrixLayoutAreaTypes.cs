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
}
