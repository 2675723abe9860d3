/*
 * Names operator windows as flags, one bit each.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

[Flags]
public enum OperatorWindowType : int
{
	None = 1 << 0,
	HeaderWithLayout = 1 << 1,
	Dashboard = 1 << 2,
	/// <summary>
	/// All is HeaderWithLayout | Dashboard = 2 | 4 = 6, which leaves out None (1) and every later
	/// bit.
	/// </summary>
	All = HeaderWithLayout | Dashboard,
	// names used by the ViewClient (002)
	Operator = HeaderWithLayout,
	Monitor = 1 << 3, MonitorView = 1 << 4, AMBOperatorView = 1 << 5, ResultWindow = 1 << 6, ScannerWindow = 1 << 7, Unassigned = 1 << 8
}
