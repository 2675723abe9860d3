// Stand-in for Telerik UI for WPF (compile-only): RadGridView on WPF's DataGrid, with the column and filter members the parts use.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadGridView : DataGrid
    {
        public RadGridView() => Columns = new GridViewColumnCollection(this);

        /// <summary>
        /// This Columns hides DataGrid.Columns, so the columns added here never reach the DataGrid
        /// and show nothing, unlike Telerik, where they render.
        /// </summary>
        public new GridViewColumnCollection Columns { get; }

        /// <summary>
        /// Descriptors added here filter no rows in this stub, while Telerik filters the grid's
        /// items by them.
        /// </summary>
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();

        public bool IsFilteringAllowed { get; set; }

        public bool CanUserFreezeColumns { get; set; }

        public bool CanUserGroupColumns { get; set; }

        public Visibility RowIndicatorVisibility { get; set; }

        /// <summary>
        /// The stub never raises Deleting, whereas Telerik raises it before rows are deleted.
        /// </summary>
        public event EventHandler<GridViewDeletingEventArgs> Deleting;
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        private readonly RadGridView _owner;

        public GridViewColumnCollection(RadGridView owner) => _owner = owner;

        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);

        protected override void InsertItem(int index, GridViewColumn item)
        {
            item.DataControl = _owner;
            base.InsertItem(index, item);
        }
    }

    public class GridViewColumn : FrameworkContentElement
    {
        public string UniqueName { get; set; }

        public object Header { get; set; }

        public bool IsVisible { get; set; } = true;

        public DataGridLength Width { get; set; }

        public double MinWidth { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsSortable { get; set; }

        public bool IsDraggable { get; set; }

        public bool IsFilterable { get; set; }

        public RadGridView DataControl { get; internal set; }

        public ColumnFilterDescriptor ColumnFilterDescriptor { get; } = new ColumnFilterDescriptor();
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public System.Windows.Data.Binding DataMemberBinding { get; set; }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
        public DataTemplate CellTemplate { get; set; }

        public DataTemplate CellEditTemplate { get; set; }
    }

    public class GridViewDeletingEventArgs : RadRoutedEventArgs
    {
        public GridViewDeletingEventArgs(RadGridView dataControl, IEnumerable<object> items) => Items = items;

        public IEnumerable<object> Items { get; }

        public bool Cancel { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class ColumnFilterDescriptor
    {
        public DistinctValuesFilterDescriptor DistinctFilter { get; } = new DistinctValuesFilterDescriptor();
    }

    public class DistinctValuesFilterDescriptor
    {
        private readonly List<object> _distinctValues = new List<object>();

        public void AddDistinctValue(object value) => _distinctValues.Add(value);
    }

    public interface IFilteringControl
    {
        bool IsActive { get; set; }

        void Prepare(GridViewColumn column);
    }

    public class GridViewRow : DataGridRow { }

    public class GridViewHeaderCell : ContentControl { }
}
