// Stand-in for Telerik UI for Blazor: event arguments, grid state and notification model that the pages use.
using Telerik.Blazor.Components.Common.Grid;
using Telerik.DataSource;

namespace Telerik.Blazor.Components.Common.Grid
{
    public class TableGridBaseCommandEventArgs : EventArgs
    {
        /// <summary>The row's item; for Save and Create the edited copy.</summary>
        public object Item { get; set; }
        public bool IsNew { get; set; }
        /// <summary>Set by an OnClick handler to stop the grid's own action for the command.</summary>
        public bool IsCancelled { get; set; }
    }
}

namespace Telerik.Blazor.Components
{
    public class GridCommandEventArgs : TableGridBaseCommandEventArgs
    {
    }

    public class GridState<TItem>
    {
        public ICollection<SortDescriptor> SortDescriptors { get; set; } = new List<SortDescriptor>();
    }

    public class GridStateEventArgs<TItem> : EventArgs
    {
        public GridState<TItem> GridState { get; set; }
    }

    public class GridCellRenderEventArgs : EventArgs
    {
        public object Item { get; set; }
        public object Value { get; set; }
        /// <summary>CSS class the handler gives the cell.</summary>
        public string Class { get; set; }
    }

    public class GridRowRenderEventArgs : EventArgs
    {
    }

    public class TreeViewExpandEventArgs : EventArgs
    {
        public object Item { get; set; }
        public bool Expanded { get; set; }
    }

    public class ProgressBarLabelTemplateContext
    {
        public double Value { get; set; }
    }

    public class NotificationModel
    {
        public string Text { get; set; }
        public string ThemeColor { get; set; }
        /// <summary>Milliseconds until the notification closes; 0 keeps it open.</summary>
        public int CloseAfter { get; set; } = 5000;
    }
}
