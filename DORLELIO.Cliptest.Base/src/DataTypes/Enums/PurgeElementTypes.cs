/*
 * Kinds of element a purge can remove.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum PurgeElementTypes : int
{
	[Description("Unconfigured")] Unconfigured,
	[Description("ADAT__TestData")] ADAT_TestData,
	[Description("ClipLog")] ClipLog,
	/// <summary>
	/// ClipsToTest is set to 4, leaving 3 unused, and Variants follows at 5.
	/// </summary>
	[Description("ClipsToTest")] ClipsToTest = 4,
	[Description("Variants")] Variants,
	// names used by the backends (042)
	None = Unconfigured, AdatTestDataFiles = ADAT_TestData, LogLevel = ClipLog, Variant = Variants, ModulTestTypsAndOrderTyps = Variants,
}
