/*
 * Kind of operator header: None (0), default (1) or extended (2).
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum OperatorHeaderType : int
{
	[Description("None")] None = 0,
	[Description("Default Header")] DefaultHeader = 1,
	/// <summary>
	/// The following names count on from here: Standard and Normal are 3, and Extended and
	/// OperatorHeaderCustom are both 4.
	/// </summary>
	[Description("Extended Header")] ExtendedHeader = 2,
    // names used by the ViewClient (002)
    Standard, Extended, Normal = Standard, OperatorHeaderCustom, OperatorHeaderMed,
}
