using System.Threading;

namespace DORLELIO.Cliptest.Base.Misc;

public class BELTEZAConcurrentList<T> : IList<T>, IDisposable
{
    private readonly List<T> _list; // Stores the list items
    private readonly ReaderWriterLockSlim _lock; // Lock for synchronization.
    private TimeSpan _timeout; // Timeout for acquiring the lock.

    // Property for the read/write lock timeout
    public TimeSpan Timeout
    {
        get
        {
            return _timeout;
        }
        // Accepts -1 ms, meaning wait indefinitely, or 0 through int.MaxValue ms, which is the
        // range TryEnterReadLock and TryEnterWriteLock take. Zero makes each call try once without
        // waiting. Anything else, such as -2 ms, is rejected.
        set
        {
            /*
             *  Only allow -1 milliseconds (indefinite), 0 milliseconds or greater than 0
             *  milliseconds and less than int32max milliseconds for timeout. 
             */

            if (value.Equals(TimeSpan.FromMilliseconds(-1)))
            {
            }
            else if (value < TimeSpan.Zero || value > TimeSpan.FromMilliseconds(int.MaxValue))
            {
                throw new ArgumentOutOfRangeException("timeout");
            }

            // Set the object's timeout value to the new value.
            _timeout = value;
        }
    }

    // an empty list (the ViewClient's message buffers)
    public BELTEZAConcurrentList() : this(Enumerable.Empty<T>()) { }

    // Create a concurrent list that wraps a specific backing IEnumerable<T> list
    public BELTEZAConcurrentList(IEnumerable<T> items)
    {
        // Initialize the list with an indefinite timeout.
        _timeout = TimeSpan.FromMilliseconds(-1);
        // Initialize the readwrite lock and list
        _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        // Copies the items into a new list, so later changes to the source sequence are not seen
        // here. A null sequence throws ArgumentNullException.
        _list = new List<T>(items);
    }

    #region IList<T> Members
    // Add an item to the collection within acquired lock and timeout
    public void Add(T item)
    {
        // Writers get exclusive access, while readers share the read lock. A false return means
        // the wait ran out, which is reported as TimeoutException rather than proceeding unlocked.
        if (_lock.TryEnterWriteLock(_timeout))
        {
            try
            {
                _list.Add(item);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list AddBack().");
        }
    }

    // Insert an item into the collection within acquired lock and timeout.
    public void Insert(int index, T item)
    {
        if (_lock.TryEnterWriteLock(_timeout))
        {
            // The finally block releases the lock even when the list throws, for example
            // ArgumentOutOfRangeException for a bad index.
            try
            {
                _list.Insert(index, item);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list Insert().");
        }
    }

    // Remove an item from the collection within acquired lock and timeout.
    public bool Remove(T item)
    {
        bool result;

        // The result is assigned only inside the lock. The else branch always throws, so it is
        // never read unset.
        if (_lock.TryEnterWriteLock(_timeout))
        {
            try
            {
                result = _list.Remove(item);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list Remove().");
        }

        return result;
    }

    // Remove an item from the collection within acquired lock and timeout.
    public void RemoveAt(int index)
    {
        if (_lock.TryEnterWriteLock(_timeout))
        {
            try
            {
                _list.RemoveAt(index);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list RemoveAt().");
        }
    }

    // Find the index of an item in the collection within acquired lock and timeout.
    public int IndexOf(T item)
    {
        int result;

        // Read-only access shares the lock with other readers and waits only for writers.
        if (_lock.TryEnterReadLock(_timeout))
        {
            try
            {
                result = _list.IndexOf(item);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list IndexOf().");
        }

        return result;
    }
    #endregion

    #region ICollection<T> Members
    // Clear the collection within acquired lock and timeout.
    public void Clear()
    {
        if (_lock.TryEnterWriteLock(_timeout))
        {
            try
            {
                _list.Clear();
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list Clear().");
        }
    }

    // Determine if item is part of the collection within acquired lock and timeout.
    public bool Contains(T item)
    {
        bool result;

        if (_lock.TryEnterReadLock(_timeout))
        {
            try
            {
                result = _list.Contains(item);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list Contains().");
        }

        return result;
    }

    // Copy the collection to the specified array within acquired lock and timeout.
    public void CopyTo(T[] array, int arrayIndex)
    {
        if (_lock.TryEnterReadLock(_timeout))
        {
            try
            {
                // Null array, negative index or too little room throw from inside the lock. The
                // finally block still releases it.
                _list.CopyTo(array, arrayIndex);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }
        else
        {
            throw new TimeoutException("Timed out attempting to get lock for list CopyTo().");
        }
    }
    #endregion

    #region IEnumerable<T> Members
    // Create an IEnumerator for the collection within acquired lock and timeout.
    public IEnumerator<T> GetEnumerator()
    {
        // TimeSpan is a value type, so the enumerator keeps the timeout in force now. Later
        // Timeout changes do not reach an enumerator that already exists.
        return new ConcurrentEnumerator<T>(_list, _lock, _timeout);
    }

    // Create an IEnumerator for the collection within acquired lock and timeout.
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return new ConcurrentEnumerator<T>(_list, _lock, _timeout);
    }
    #endregion

    #region IDisposable Members
    // Dispose the collection.
    public void Dispose()
    {
        // The object is being disposed as a result of a user's explicit call to Dispose
        Dispose(true);
    }

    // Dispose of the readwrite lock.
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Take this object off the finalization queue to prevent finalization code 
            // for this object from executing a second time.
            GC.SuppressFinalize(this);
        }

        // After this, every lock call throws ObjectDisposedException. Disposing while any thread
        // holds the lock throws SynchronizationLockException.
        _lock.Dispose();
    }
    #endregion

    #region ICollection<T> Members
    // Get or set the item at the specified index within the acquired lock and timeout.
    public T this[int index]
    {
        get
        {
            T result;

            if (_lock.TryEnterReadLock(_timeout))
            {
                try
                {
                    result = _list[index];
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            else
            {
                throw new TimeoutException("Timed out attempting to get lock for list indexer get.");
            }

            return result;
        }
        set
        {
            if (_lock.TryEnterWriteLock(_timeout))
            {
                try
                {
                    _list[index] = value;
                }
                finally
                {
                    _lock.ExitWriteLock();
                }
            }
            else
            {
                throw new TimeoutException("Timed out attempting to get lock for list indexer set.");
            }
        }
    }

    // Get the current count of items in the collection within the acquired lock and timeout.
    public int Count
    {
        get
        {
            int count;

            if (_lock.TryEnterReadLock(_timeout))
            {
                try
                {
                    count = _list.Count;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
            else
            {
                throw new TimeoutException("Timed out attempting to get lock for list get_Count().");
            }

            return count;
        }
    }

    // Get the readonly state. List is always writable, no lock.
    public bool IsReadOnly
    {
        get
        {
            // This is a constant, so no lock is needed.
            return false;
        }
    }
    #endregion
}
