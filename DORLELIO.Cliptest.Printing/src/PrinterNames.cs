/*
 * Serializable list of printer names under a Printers root.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing {

    [XmlRoot(ElementName = "Printers")]
    [Serializable]
    public class PrinterNames {

        /// <summary>
        /// Each name becomes its own Name element directly under Printers, with no wrapper element.
        /// </summary>
        [XmlElement("Name")]
        public List<string> Name { get; set; }

        public PrinterNames() {
            Name = new List<string>();
        }

    }

}
