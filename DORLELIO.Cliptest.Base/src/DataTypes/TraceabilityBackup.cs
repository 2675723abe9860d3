/*
 * Bundles ADAT_TestData entries and clip logs into one XML document rooted at TraceabilityBackup,
 * each list inside its own wrapper element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#pragma warning disable CS8618,CS8602
namespace DORLELIO.Cliptest.Base.DataTypes
{
    [XmlRoot(ElementName = "TraceabilityBackup")]
    [Serializable]
    public class TraceabilityBackup : BackupBase
    {
        [XmlArray("ADAT_TestData")]
        [XmlArrayItem("ADAT_TestDataEntry")]
        public List<ADAT_TestData> ADAT_TestData { get; set; }

        [XmlArray("ClipLogs")]
        [XmlArrayItem("ClipLog")]
        public List<ClipLog> ClipLogs { get; set; }

        /// <summary>
        /// Empty lists let callers add entries directly and keep both lists non-null when the XML
        /// lacks either element.
        /// </summary>
        public TraceabilityBackup()
        {
            ADAT_TestData = new List<ADAT_TestData>();
            ClipLogs = new List<ClipLog>();
        }

        /// <summary>
        /// Runs the parameterless constructor first, then sets the version.
        /// </summary>
        public TraceabilityBackup(string version) : this()
        {
            Version = version;
        }
    }
}
