/*
 * Base for view models: it raises PropertyChanged for a named property and implements the dispose
 * pattern, with a flag that makes repeated disposal a no-op.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.MVVM
{
    #pragma warning disable CS0659

    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        protected bool _disposed;

        private string _viewName;
        public string ViewName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _viewName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Uses ordinal string comparison, so assigning the same value raises no event.
                if (value == _viewName)
                    return;
                _viewName = value;

                RaisePropertyChanged(nameof(ViewName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers, the null-conditional skips the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call sets the flag; overrides can release resources and then call
            // this.
            if (_disposed)
                return;

            _disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            // Tells the GC not to run a finalizer for this object, which matters only if a derived
            // type declares one.
            GC.SuppressFinalize(this);
        }
    }
}
