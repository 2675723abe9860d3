/*
 * Serializes as a PDFFile root with Name and File elements.
 */
using System;
using System.Xml.Serialization;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Entities
{
    [Serializable()]
    [XmlRoot(ElementName = "PDFFile")]
    public class PdfFile
    {
        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("File")]
        public string File { get; set; }

        /// <summary>
        /// XmlSerializer requires this public parameterless constructor for deserialization.
        /// </summary>
        public PdfFile()
        {
        }
    }
}
