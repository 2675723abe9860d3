using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.Core.Events
{
    /// <summary>
    /// Provides data for the ExceptionOccurred event.
    /// </summary>
    public class ExceptionOccurredEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the exception that occurred.
        /// </summary>
        public Exception Exception { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
