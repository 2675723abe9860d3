/*
 * Passes an exception describing a notifier failure to handlers; its private setter is only
 * assigned in the constructor.
 */
using System;

namespace DORLELIO.Library.QueryNotification.Events
{
    public class NotifierFailureEventArgs : EventArgs
    {
        public NotifierFailureEventArgs(Exception notifierException)
        {
            this.NotifierException = notifierException;
        }

        public Exception NotifierException { get; private set; }
    }
}
