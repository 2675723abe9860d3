using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// Represents a support file
    /// </summary>
    [Serializable]
    [XmlRoot("support")]
    public class BELTEZASupportFile
    {
        /// <summary>
        /// The log entries.
        /// </summary>
        [XmlElement("logEvent")]
        public List<LogEvent> Logs { get; set; }

        /// <summary>
        /// Identifies wether an log entry was added. Support file should only be created if there are entrys.
        /// </summary>
        [XmlIgnore]
        public bool LogEventAdded { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZASupportFile"/> class.
        /// </summary>
        public BELTEZASupportFile()
        {
            this.Logs = new List<LogEvent>();
            // XmlIgnore keeps this flag out of the XML. A deserialized file therefore reports
            // false even when Logs holds entries.
            this.LogEventAdded = false;
        }

        /// <summary>
        /// Adds an entry to the log.
        /// </summary>
        /// <param name="message">The message.</param>
        public void AddEntry(string message)
        {
            // The flag is set only through this method. Adding to Logs directly leaves it false.
            this.Logs.Add(new LogEvent(message));
            this.LogEventAdded = true;
        }
    }

}
