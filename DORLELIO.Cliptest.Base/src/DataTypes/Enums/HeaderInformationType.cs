/*
 * Lists the items of header information. Most items carry a Description that spells out the name,
 * and the ViewClient names are appended after the variant parameters.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum HeaderInformationType : int
{
	[Description("Order Number")] OrderNumber,
	[Description("Board")] Board,
	[Description("ClientCount")] ClientCount,
	/// <summary>
	/// Name and Description are swapped in order here: ClientCountEmptyTests is described as
	/// EmptyTestsClientCount, and the clip test count on the next line follows the same pattern.
	/// </summary>
	[Description("EmptyTestsClientCount")] ClientCountEmptyTests,
	[Description("ClipTestsClientCount")] ClientCountClipTests,
	[Description("ClipCount")] ClipCount,
	[Description("ProjectName")] ProjectName,
	[Description("DateTime")] DateTime,
	[Description("UserName")] UserName,
    [Description("SessionCount")] SessionCount,
    [Description("OrderType")] OrderType,
    [Description("Result")] Result,
    /// <summary>
    /// VariantParameter1 to VariantParameter5 take the values 12 to 16, so the ViewClient names
    /// that follow start at 17 with Article.
    /// </summary>
    [Description("Variant Parameter 1")] VariantParameter1,
    [Description("Variant Parameter 2")] VariantParameter2,
    [Description("Variant Parameter 3")] VariantParameter3,
    [Description("Variant Parameter 4")] VariantParameter4,
    [Description("Variant Parameter 5")] VariantParameter5,
    // names used by the ViewClient (002)
    Article, ClipOperation, Counter, Custom, Data, Date, Location, Machine, Operator, Order, SourceInformation, Time,
}
