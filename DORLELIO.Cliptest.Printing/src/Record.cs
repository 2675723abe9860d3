/*
 * One serializable record: a list of named values written as V elements, plus a Copies attribute
 * that defaults to 1.
 */
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing
{
    [Serializable]
    [XmlRoot(ElementName = "Record")]
    public class Record
    {
        [XmlElement("V")]
        public List<RecordItem> Items { get; set; }

        [XmlAttribute("Copies")]
        public int Copies { get; set; }

        public Record()
        {
            Copies = 1;
            Items = new List<RecordItem>();
        }
    }
}
