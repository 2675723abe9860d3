using Telerik.Blazor;

namespace DORLELIO.Library.BlazorComponents.List
{
    /// <summary>
    /// https://docs.telerik.com/blazor-ui/components/grid/editing/overview#component-based
    /// </summary>
    public class GridColumnDefinition
    {

        /// <summary>
        /// Position of the column in the grid.
        /// </summary>
        public int Index { get; set; }



        /// <summary>
        /// Field names can have sub levels i.e. "Sport.Playes..." for Fields or just the name for Properties
        /// </summary>
        public string FieldName { get; set; }


        /// <summary>
        /// Only editable columns pass FieldType and EditorType to the grid; others show the field
        /// read-only.
        /// </summary>
        public bool IsEditable { get; set; }


        public GridEditorType EditorType { get; set; }
        public Type DataType { get; set; }

    }
}
