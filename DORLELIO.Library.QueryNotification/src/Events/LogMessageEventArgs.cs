/*
 * Wraps a single log text for event handlers; the text is set once in the constructor and only
 * read afterwards.
 */
using System;

namespace DORLELIO.Library.QueryNotification.Events
{
    public class LogMessageEventArgs : EventArgs
    {
        private readonly string _logMessage;

        public string LogMessage
        {
            get
            {
                return _logMessage;
            }
        }

        public LogMessageEventArgs(string logMessage)
        {
            this._logMessage = logMessage;
        }
    }
}
