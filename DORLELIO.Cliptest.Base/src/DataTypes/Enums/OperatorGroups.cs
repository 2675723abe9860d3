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
    // names used by the ViewClient (002); its exit logins ask for Level3 and for Administration alike
    Unknown = -1, Viewer = Operators, Operator = Operators, Manual = Operators, Supervisor = Administrators, Level3 = Administrators,
    Administration = Administrators, Administrator = Administrators, Admin = Administrators, Admins = Administrators,
}
