/*
 * Columns of the dashboard grid, numbered from 0 (Address) to 7 (Y).
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum DashboardGridColumn : int
{
	Address,
	Led,
	ClipState,
	Name,
	Description,
	Group,
	X,
	Y
}
