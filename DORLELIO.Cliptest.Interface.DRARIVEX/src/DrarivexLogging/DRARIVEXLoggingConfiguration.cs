/*
 * Holds a logging setup that XmlSerializer can read and write: a title, a destination table and a
 * list of column mappings, under a LoggingConfiguration root. It also defines the parameters that
 * can be logged, each with a Description equal to its own name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Interface.DRARIVEX.DrarivexLogging
{
    [XmlRoot("LoggingConfiguration")]
    [Serializable]
    public class DRARIVEXLoggingConfiguration
    {
        /// <summary>
        /// Serializes as one Columns element that wraps a ColumnMapping element for each entry.
        /// </summary>
        [XmlArray("Columns")]
        [XmlArrayItem("ColumnMapping")]
        public List<ColumnMapping> Columns { get; set; }

        [XmlElement("ConfigurationTitle")]
        public string Title { get; set; }

        [XmlElement("DestinationTable")]
        public string DestinationTable { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor, and it starts Columns as an empty
        /// list rather than null.
        /// </summary>
        public DRARIVEXLoggingConfiguration()
        { 
            Columns = new List<ColumnMapping>();
        }

        /// <summary>
        /// Chaining to this() makes sure Columns is created before the title and table are set.
        /// </summary>
        public DRARIVEXLoggingConfiguration(string title, string destinationTable) : this()
        {
            Title = title;
            DestinationTable = destinationTable;
        }
    }

    /// <summary>
    /// Each Description string matches its member's name.
    /// </summary>
    public enum DRARIVEXLoggingParameters //map these to the logging table created
    {
        [Description("MachineName")]
        MachineName,

        [Description("Timestamp")]
        Timestamp,

        [Description("ApplicationName")]
        ApplicationName,

        [Description("Callsite")]
        Callsite,

        [Description("CallsiteLineNumber")]
        CallsiteLineNumber,

        [Description("Message")]
        Message,

        [Description("Exception")]
        Exception
    }
}
