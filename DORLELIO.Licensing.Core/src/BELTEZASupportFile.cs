using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Support file (log)
    /// </summary>
    [Serializable]
    [XmlRoot("support")]
    public class BELTEZASupportFile
    {
        /// <summary>
        /// List of log events
        /// </summary>
        [XmlElement("logEvent")]
        public List<LogEvent> Logs { get; set; }
        /// <summary>
        /// Indicates if an event has been added
        /// </summary>
        [XmlIgnore]
        public bool LogEventAdded { get; set; }

        /// <summary>
        /// Add an entry to the list of log events
        /// </summary>
        /// <param name="message"></param>
        public void AddEntry(string message)
        {
            // Logs must be set first, for instance by XML deserialization of the support file.
            Logs.Add(new LogEvent(message));
            // Only ever set to true here. LogEventAdded is marked XmlIgnore, so it is not written
            // to the support file and reads back as false.
            LogEventAdded = true;
        }
    }
}
