/*
 * Extends ObservableCollection so that bulk adds and removes raise one Reset notification instead
 * of one event per item, and so that each CollectionChanged subscriber that is a WPF
 * DispatcherObject is called on its own dispatcher thread. AddRange and RemoveRange set the
 * suspend flag, change the list through the base members, and then call NotifyChanges, which
 * clears the flag and raises Reset. Every notification, including the per-item ones from the base
 * class, passes through the OnCollectionChanged override, which drops it while the flag is set.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.MVVM
{
    public class FastObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        /// <summary>
        /// Passes an empty array on, so both constructors share one initialization path.
        /// </summary>
        public FastObservableCollection() : this(new T[0]) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FastObservableCollection(IEnumerable<T> collection)
            :base(collection)
        {
            _syncLock = new object();
            _noChangeNotification = false;
        }

        /// <summary>
        /// Subscribers are held in this override's own delegate, which OnCollectionChanged reads
        /// and invokes.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        private readonly object _syncLock;
        private bool _noChangeNotification;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRange(IEnumerable<T> items)
        {
            // Only AddRange and RemoveRange take this lock, so it serializes those two against
            // each other but not against the other members.
            lock (_syncLock)
            {
                SuspendCollectionChangeNotification();

                foreach (var item in items)
                {
                    // Inserting at Count appends: with 3 items, the next one goes to index 3.
                    InsertItem(Count, item);
                }

                NotifyChanges();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyChanges()
        {
            var resetArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

            // The flag must be cleared first, or OnCollectionChanged would drop the Reset as well.
            // Empty input still raises Reset.
            ResumeCollectionChangeNotification();
            OnCollectionChanged(resetArgs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveRange(IList<T> items)
        {
            lock (_syncLock)
            {
                SuspendCollectionChangeNotification();

                foreach (var item in items)
                {
                    // Remove returns false for an item that is not present, and that result is
                    // ignored.
                    Remove(item);
                }

                NotifyChanges();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumeCollectionChangeNotification()
        {
            _noChangeNotification = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SuspendCollectionChangeNotification()
        {
            _noChangeNotification = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                if (_noChangeNotification)
                    return;

                // The local copy means an unsubscribe on another thread cannot null the delegate
                // between the check and the call.
                var eventHandler = CollectionChanged;
                if (eventHandler == null)
                    return;

                var delegates = eventHandler.GetInvocationList();
                // Walk thru invocation list
                for (var i = 0; i < delegates.Length; i++)
                {
                    var handler = (NotifyCollectionChangedEventHandler)delegates[i];
                    var dispatcherObject = handler.Target as System.Windows.Threading.DispatcherObject;

                    // If the subscriber is a DispatcherObject and different thread
                    if (dispatcherObject != null && dispatcherObject.CheckAccess() == false)
                    {
                        // Invoke handler in the target dispatcher's thread
                        dispatcherObject.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, handler, this, e);
                    }
                    else // Execute handler as is
                    {
                        handler(this, e);
                    }
                }
            }
        }
    }
}
