using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Implicit values are ZCrea 0, ZCreaModule 1 and OGC 2.
/// </summary>
public enum SAPImportFileTypes : int
{
	[Description("ZCrea")] ZCrea,
	[Description("ZCrea Module")] ZCreaModule,
	[Description("OGC")] OGC,
	// names used by the MasterData editor's SAP import (039)
	Process = ZCrea, ProcessModule = ZCreaModule, LED = OGC,
}
