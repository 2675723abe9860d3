/*
 * Wraps an XML payload together with the action to run on it and a result, serialized under a
 * DataContainer root. The constructors chain from three arguments to two to none. The
 * parameterless one, which XmlSerializer also needs, always creates an empty ResultMessage. The
 * three-argument one then replaces it with the given result.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing {
    [XmlRoot(ElementName = "DataContainer")]
    [Serializable]
    public class PrinterDataContainer {

        /// <summary>
        /// Serialized as an attribute of DataContainer, not as a child element.
        /// </summary>
        [XmlAttribute("ProcessAction")]
        public PrintProcessActions ProcessAction { get; set; }

        [XmlElement("Data")]
        public XElement Data { get; set; }

        [XmlElement("Result")]
        public ResultMessage Result { get; set; }

        public PrinterDataContainer(PrintProcessActions processAction, XElement data, ResultMessage result) : this(processAction, data) {
            Result = result;
        }

        public PrinterDataContainer(PrintProcessActions processAction, XElement data) : this() {
            ProcessAction = processAction;
            Data = data;
        }

        public PrinterDataContainer() {
            Result = new ResultMessage();
        }

        /// <summary>
        /// Gives two lines: "ProcessAction: &lt;action&gt;", then "Value: &lt;xml&gt;". If Data is
        /// null, nothing follows "Value: ".
        /// </summary>
        public override string ToString() {
            return string.Format("ProcessAction: {0}{1}Value: {2}", ProcessAction, Environment.NewLine, Data);
        }

    }

}
