/*
 * Declares the shapes that XmlSerializer maps an XMLdata document onto: one order record with
 * product, program and work-instruction fields, and a bill of materials whose entries each carry a
 * raw material number, name and quantity.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Interface.AlbeRel.Models
{
    /// <summary>
    /// This static class only holds the nested types, which carry the XML mapping.
    /// </summary>
    public static class MESQueryProductionXMLDataResponse
    {
        [XmlRoot(ElementName = "XMLdata")]
        public class XMLData
        {
            [XmlElement(ElementName = "OrderNumber")]
            public string OrderNumber { get; set; }

            [XmlElement(ElementName = "ProductNumber")]
            public string ProductNumber { get; set; }

            [XmlElement(ElementName = "ProductName")]
            public string ProductName { get; set; }

            [XmlElement(ElementName = "ProductClass")]
            public string ProductClass { get; set; }

            [XmlElement(ElementName = "ProgramName")]
            public string ProgramName { get; set; }

            [XmlElement(ElementName = "WorkInstruction")]
            public string WorkInstruction { get; set; }

            /// <summary>
            /// Reads a wrapping BOM element, and each BOMEntry child inside it becomes one list
            /// item.
            /// </summary>
            [XmlArray("BOM")]
            [XmlArrayItem("BOMEntry")]
            public List<BOMEntry> BOM { get; set; }
        }

        public class BOMEntry
        {
            [XmlElement(ElementName = "RawMaterial")]
            public string RawMaterial { get; set; }

            [XmlElement(ElementName = "RawMaterialName")]
            public string RawMaterialName { get; set; }

            /// <summary>
            /// Read as an xs:int, so non-integer text makes deserialization fail.
            /// </summary>
            [XmlElement(ElementName = "Quantity")]
            public int Quantity { get; set; }
        }
    }
}
