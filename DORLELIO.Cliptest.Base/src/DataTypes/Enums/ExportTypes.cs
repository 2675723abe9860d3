/*
 * Kinds of export, spaced ten apart from Unspecified (0) to Address (70).
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ExportTypes : int
{
	/// <summary>
	/// Unspecified carries an empty Description.
	/// </summary>
	[Description("")] Unspecified = 0,
	[Description("Changes")] Changes = 10,
	[Description("Complete")] Complete = 20,
	[Description("Exchange")] Exchange = 30,
	[Description("ExchangeStart")] ExchangeStart = 40,
	[Description("ExchangeStop")] ExchangeStop = 50,
	[Description("Replace")] Replace = 60,
	[Description("Address")] Address = 70,
}
