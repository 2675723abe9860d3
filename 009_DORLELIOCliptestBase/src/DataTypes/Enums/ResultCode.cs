using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Descriptions equal the underlying values: SUCCESS is 0 and ERROR is 1.
/// </summary>
public enum ResultCode : int
{
    [Description("0")] SUCCESS,
    [Description("1")] ERROR,
}
