/*
 * ObservableCollection that can add or remove many items while raising a single Reset
 * notification, and that delivers change events on the thread of each WPF listener. AddRange and
 * RemoveItems take a lock and set the suspend flag, so OnCollectionChanged drops the per-item
 * events. NotifyChanges then clears the flag and raises one Reset. Handlers whose target is a
 * DispatcherObject owned by another thread are queued on its dispatcher; the others run inline,
 * with their exceptions swallowed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;


namespace DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes
{
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _locker = new();
        /// <summary>
        /// Overrides the virtual base event, so every subscriber is stored here and
        /// OnCollectionChanged can dispatch to each one itself.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        public ExtendedObservableCollection()
        {
            _suspendCollectionChangeNotification = false;
        }

        public ExtendedObservableCollection(List<T> list)
            : base(list)
        {
            _suspendCollectionChangeNotification = false;
        }

        public ExtendedObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
            _suspendCollectionChangeNotification = false;
        }
        
        public void AddRange(IList<T> items)
        {
            lock (_locker)
            {
                SuspendCollectionChangeNotification();

                foreach (var i in items)
                {
                    // Inserting at Count appends; InsertItem still calls OnCollectionChanged,
                    // which returns early while suspended.
                    InsertItem(Count, i);
                }

                NotifyChanges();
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            lock (_locker)
            {
                SuspendCollectionChangeNotification();

                foreach (var i in items)
                {
                    InsertItem(Count, i);
                }

                NotifyChanges();
            }
        }

        /// <summary>
        /// While true, OnCollectionChanged returns without notifying anyone.
        /// </summary>
        private bool _suspendCollectionChangeNotification;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                if (_suspendCollectionChangeNotification)
                {
                    return;
                }

                var eh = CollectionChanged;

                if (eh == null)
                {
                    return;
                }

                var members = eh.GetInvocationList();

                foreach (NotifyCollectionChangedEventHandler member in members)
                {
                    var dispatcherObject = member.Target as DispatcherObject;

                    // Queued at DataBind priority with the same sender and args, so this call
                    // returns before that handler runs.
                    if (dispatcherObject != null
                        && !dispatcherObject.CheckAccess())
                        dispatcherObject.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                            member, this, e);
                    else
                    {
                        // Exceptions from inline handlers are discarded so the later handlers in
                        // the list still run.
                        try
                        {
                            member.Invoke(this, e);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        public void NotifyChanges()
        {
            ResumeCollectionChangeNotification();

            // Reset tells listeners to reread the whole collection, since the individual adds and
            // removes were not reported.
            NotifyCollectionChangedEventArgs e = new(NotifyCollectionChangedAction.Reset);
            OnCollectionChanged(e);
        }

        public void RemoveItems(IList<T> items)
        {
            lock (_locker)
            {
                SuspendCollectionChangeNotification();
                foreach (var item in items)
                {
                    // Remove skips items that are not present; the events it raises for found
                    // items are dropped while suspended.
                    Remove(item);
                }

                NotifyChanges();
            }
        }

        public void ResumeCollectionChangeNotification()
        {
            _suspendCollectionChangeNotification = false;
        }

        public void SuspendCollectionChangeNotification()
        {
            _suspendCollectionChangeNotification = true;
        }
    }
}
