using System;

namespace DORLELIO.Library.Logging
{
    /// <summary>
    /// What one Log call wrote: its level, text, exception and destination.
    /// </summary>
    public class LoggingData
    {
        public DateTime Timestamp { get; set; }
        public LogLevels Level { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
        public Enum Destination { get; set; }
    }
}
