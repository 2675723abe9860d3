// Stand-in for Telerik UI for Blazor: the child tags that only declare settings for their parent component
// (grid columns, grid layout columns and rows, tabs, window actions, tree view bindings). The parent reads them
// from its fragment (Fragments.Read); they render nothing themselves.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components
{
    public class GridColumn : ComponentBase
    {
        [Parameter] public string Field { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Editable { get; set; } = true;
        [Parameter] public FilterMenuType? FilterMenuType { get; set; }
        [Parameter] public string DisplayFormat { get; set; }
        [Parameter] public Type FieldType { get; set; }
        [Parameter] public GridEditorType? EditorType { get; set; }
        [Parameter] public Action<GridCellRenderEventArgs> OnCellRender { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
    }

    public class GridCommandColumn : ComponentBase
    {
        /// <summary>The command buttons, rendered in each row with the row's item.</summary>
        [Parameter] public RenderFragment<object> ChildContent { get; set; }
    }

    public class GridLayoutColumn : ComponentBase
    {
        [Parameter] public string Width { get; set; }
    }

    public class GridLayoutRow : ComponentBase
    {
    }

    public class TabStripTab : ComponentBase
    {
        [Parameter] public string Title { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
    }

    public class WindowAction : ComponentBase
    {
        /// <summary>Minimize, Maximize or Close.</summary>
        [Parameter] public string Name { get; set; }
    }

    public class TreeViewBinding : ComponentBase
    {
        [Parameter] public string TextField { get; set; } = TreeView.TreeViewDefaults.TextField;
        [Parameter] public string ItemsField { get; set; } = TreeView.TreeViewDefaults.ItemsField;
        [Parameter] public string IconField { get; set; } = TreeView.TreeViewDefaults.IconField;
    }
}

namespace Telerik.Blazor.Components.TreeView
{
    /// <summary>Field names a tree view reads when its binding names none.</summary>
    public static class TreeViewDefaults
    {
        public const string TextField = "Text", ItemsField = "Items", IconField = "Icon", HasChildrenField = "HasChildren";
    }
}

namespace Telerik.Blazor.Components.Grid
{
    /// <summary>Cascaded by the grid to the command buttons of a row (Item null in the toolbar).</summary>
    public class GridRowContext
    {
        internal GridRowContext(IGridCommands grid, object item, bool isEditing)
        {
            Grid = grid;
            Item = item;
            IsEditing = isEditing;
        }

        internal IGridCommands Grid { get; }
        public object Item { get; }
        public bool IsEditing { get; }
    }

    internal interface IGridCommands
    {
        Task ExecuteAsync(string command, object item, EventCallback<GridCommandEventArgs> onClick);
    }
}
