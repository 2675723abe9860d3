/*
 * Serializable list of label names under a LabelNames root.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing {

    [XmlRoot(ElementName = "LabelNames")]
    [Serializable]
    public class LabelNames {

        /// <summary>
        /// XmlElement on a list writes each entry as a Name element directly under the root, with
        /// no wrapper element.
        /// </summary>
        [XmlElement("Name")]
        public List<string> Name { get; set; }

        public LabelNames() {
            Name = new List<string>();
        }

    }

}
