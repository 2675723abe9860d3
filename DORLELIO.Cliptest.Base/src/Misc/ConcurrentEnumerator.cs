/*
 * Holds a read lock on a shared ReaderWriterLockSlim for the life of an enumeration. The
 * constructor takes the lock before creating the inner enumerator, every member forwards to that
 * enumerator, and Dispose releases the lock, so it must be called once on the thread that
 * constructed the instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DORLELIO.Cliptest.Base.Misc;

public class ConcurrentEnumerator<T> : IEnumerator<T>
{
    private readonly IEnumerator<T> _inner;
    private readonly ReaderWriterLockSlim _lock;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ConcurrentEnumerator(IEnumerable<T> inner, ReaderWriterLockSlim @lock, TimeSpan timeout)
    {
        _lock = @lock;
        // On timeout no lock is held, so throwing needs no cleanup.
        if (!_lock.TryEnterReadLock(timeout))
        {
            throw new TimeoutException();
        }
        // The enumerator is created only once the read lock is held.
        _inner = inner.GetEnumerator();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool MoveNext()
    {
        return _inner.MoveNext();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Reset()
    {
        _inner.Reset();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        // Releases the single read lock taken in the constructor.
        _lock.ExitReadLock();
    }

    public T Current
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _inner.Current;
        }
    }

    object System.Collections.IEnumerator.Current
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _inner.Current;
        }
    }
}
