/*
 * Outcome of a dialog; OK is 0, so it is the default value.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
public enum DialogResults : int
{
	[Description("OK")] OK,
	[Description("Cancel")] Cancel,
	[Description("Unknown")] Unknown,
}
