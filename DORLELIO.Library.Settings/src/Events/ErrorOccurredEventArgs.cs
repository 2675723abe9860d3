/*
 * Event data wrapping a single exception, fixed at construction because its setter is private.
 */
using System;

namespace DORLELIO.Library.Settings.Events
{
    public class ErrorOccurredEventArgs : EventArgs
    {
        public ErrorOccurredEventArgs(Exception exception)
        {
            this.Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
