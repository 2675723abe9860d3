/*
 * Wraps a LogMessage for the logging event, either taking a ready object or building one from
 * strings.
 */
namespace DORLELIO.Library.BusCommunication.CAN.Logging
{
    using System;

    public class LogMessageEventArgs : EventArgs
    {
        public LogMessage LogMessage { get; set; }

        public LogMessageEventArgs(LogMessage msg)
        {
            this.LogMessage = msg;
        }

        /// <summary>
        /// Parsing is done by LogMessage; a bad timestamp, level or line number falls back to the
        /// current UTC time, Fatal or 0.
        /// </summary>
        public LogMessageEventArgs(string timestamp, string logLevel, string message, string exception, string callsite, string callsiteLineNumber, string machineName)
        {
            this.LogMessage = new LogMessage(timestamp, logLevel, message, exception, callsite, callsiteLineNumber, machineName);
        }
    }
}
