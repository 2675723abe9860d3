/*
 * Serializable root AllData wrapping a list of Record items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing {
    [XmlRoot(ElementName = "AllData")]
    [Serializable]
    public class Form {

        [XmlArray("Records")]
        [XmlArrayItem("Record")]
        public List<Record> Records { get; set; }

        public Form() {
            // Starts with an empty list, so Records is not null before any are added.
            Records = new List<Record>();
        }

    }

}
