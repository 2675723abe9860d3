/*
 * Content of a layout item; Rows and Columns are plural names with singular Descriptions.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum LayoutItemContentType : int
{
    [Description("Row")] Rows,
    [Description("Column")] Columns,
    [Description("ViewItem")] ViewItem,
}
