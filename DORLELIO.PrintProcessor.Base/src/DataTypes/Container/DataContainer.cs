using System;
using System.Xml.Linq;
using System.Xml.Serialization;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.DataTypes.Messages;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Container
{
    /// <summary>Request and reply of the WCF call: the action, its data and the result.</summary>
    [Serializable]
    [XmlRoot(ElementName = "DataContainer")]
    public class DataContainer
    {
        [XmlAttribute("ProcessAction")]
        public ProcessActions ProcessAction { get; set; }

        /// <summary>An error reply built before its action is known carries no ProcessAction attribute.</summary>
        public bool ShouldSerializeProcessAction() => Enum.IsDefined(typeof(ProcessActions), ProcessAction);

        [XmlElement("Data")]
        public XElement Data { get; set; }

        [XmlElement("Result")]
        public ResultMessage Result { get; set; }
    }
}
