// Stand-in for Telerik UI for WPF: the collection and filter types of Telerik.Windows.Data the parts use.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Telerik.Windows.Data
{
    /// <summary>An observable collection that also tells when a property of one of its items changes.</summary>
    public class ObservableItemCollection<T> : ObservableCollection<T>
    {
        private bool _notificationsSuspended;

        public event EventHandler<ItemChangedEventArgs<T>> ItemChanged;

        public void AddRange(IEnumerable<T> items)
        {
            SuspendNotifications();
            foreach (var item in items)
            {
                Add(item);
            }
            ResumeNotifications();
        }

        public void SuspendNotifications() => _notificationsSuspended = true;

        public void ResumeNotifications()
        {
            _notificationsSuspended = false;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_notificationsSuspended)
            {
                base.OnCollectionChanged(e);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            Watch(item, true);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            Watch(this[index], false);
            Watch(item, true);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Watch(this[index], false);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                Watch(item, false);
            }
            base.ClearItems();
        }

        private void Watch(T item, bool watch)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged -= Item_PropertyChanged;
                if (watch)
                {
                    notifying.PropertyChanged += Item_PropertyChanged;
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e) =>
            ItemChanged?.Invoke(this, new ItemChangedEventArgs<T>((T)sender, e.PropertyName));
    }

    public class ItemChangedEventArgs<T> : EventArgs
    {
        public ItemChangedEventArgs(T item, string propertyName)
        {
            Item = item;
            PropertyName = propertyName;
        }

        public T Item { get; }

        public string PropertyName { get; }
    }

    public interface IFilterDescriptor { }

    public enum FilterOperator { IsLessThanOrEqualTo, IsGreaterThanOrEqualTo }

    public class FilterDescriptorCollection : Collection<IFilterDescriptor> { }

    /// <summary>
    /// In Telerik, Member and Operator can also be set after construction; here only the
    /// constructor sets them.
    /// </summary>
    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor(string member, FilterOperator filterOperator, object value)
        {
            Member = member;
            Operator = filterOperator;
            Value = value;
        }

        public string Member { get; }

        public FilterOperator Operator { get; }

        public object Value { get; set; }
    }

    /// <summary>
    /// Telerik's CompositeFilterDescriptor also has a LogicalOperator that joins its descriptors;
    /// this stub has none.
    /// </summary>
    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
    }
}
