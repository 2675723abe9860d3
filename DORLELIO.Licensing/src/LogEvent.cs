using System;
using System.Xml.Serialization;

namespace DORLELIO.Licensing
{
    [Serializable(), XmlRoot("logEvent")]
    public class LogEvent
    {
        /// <summary>
        /// Serialized as the TimeStamp attribute of the logEvent element.
        /// </summary>
        [XmlAttribute("TimeStamp")]
        public DateTime Timestamp
        {
            get; set;
        }

        /// <summary>
        /// The message is written as the element's inner text.
        /// </summary>
        [XmlText]
        public string Message
        {
            get; set;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; the UTC default stays when the
        /// TimeStamp attribute is absent.
        /// </summary>
        public LogEvent()
        {
            Timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Chaining to this() stamps the current UTC time.
        /// </summary>
        public LogEvent(string message) : this()
        {
            Message = message;
        }
    }
}
