/*
 * Selects how a clip exchange is chosen: by manual input, by pressing, by scan, or from master
 * data.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
public enum ClipExchangeModes : int
{
	/// <summary>
	/// ManualSelection is 0 but is described as Manual Input, so its name and its Description
	/// differ.
	/// </summary>
	[Description("Manual Input")] ManualSelection,
	[Description("Press Selection")] PressSelection,
	[Description("Scan Selection")] ScanSelection,
	[Description("MasterData Selection")] MasterDataSelection,
	// names used by the MasterData editor (039)
	ManualInput = ManualSelection, SelectionManual = ManualSelection, SelectionPress = PressSelection, SelectionScan = ScanSelection, SelectionMasterData = MasterDataSelection,
}
