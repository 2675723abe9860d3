/*
 * Where exports go: nowhere (None, described as Disabled), the backend, or the production
 * interface.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ExportDestinations : int
{
	[Description("Disabled")] None,
	[Description("Cliptest Backend")] Backend,
	[Description("Production Interface")] ProductionInterface,
    /// <summary>
    /// These aliases keep the values 1 and 2.
    /// </summary>
    Database = Backend, ProductionServer = ProductionInterface,
}
