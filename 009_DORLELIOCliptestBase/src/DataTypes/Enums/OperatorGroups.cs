using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
/// <summary>
/// Operators is zero, so a default-initialised group is Operators.
/// </summary>
public enum OperatorGroups : int
{
	[Description("Operators")] Operators,
	[Description("Administrators")] Administrators,
    [Description("Quality")] Quality,
}
