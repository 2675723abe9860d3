/*
 * Describes, for XmlSerializer, the result tree the plug-in fills. A sequencer result holds a
 * segment list, each segment holds sequence result lists, and each of those holds single component
 * results carried in attributes. The remaining classes declare no members and serialize as empty
 * elements.
 */
using System;
using System.Xml.Serialization;
using ClipTest.Interface.Zallalor;

// Result types of the Krosy "visualcontrol V_0_1" schema that workingResult names and no file holds: the sequencer
// result the plug-in fills (members it sets), and the component result lists it does not fill (no content).
namespace DORLELIO.Cliptest.Interface.Zallalor.Model.Result.V_0_1
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class sequencerResult
    {
        /// <summary>
        /// Written as a child element of the same name; a null value writes nothing.
        /// </summary>
        public segmentResultList segmentResultList { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class segmentResultList
    {
        /// <summary>
        /// XmlElement makes each item a repeated segmentResult element directly inside the list,
        /// with no wrapper. A null array writes no elements.
        /// </summary>
        [XmlElement("segmentResult")]
        public segmentResultListSegmentResult[] segmentResult { get; set; }

        /// <summary>
        /// Written exactly as set and not taken from segmentResult's length.
        /// </summary>
        [XmlAttribute]
        public int count { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class segmentResultListSegmentResult
    {
        /// <summary>
        /// Repeated directly inside the segment element, one element per array item.
        /// </summary>
        [XmlElement("sequenceResultList")]
        public segmentResultListSegmentResultSequenceResultList[] sequenceResultList { get; set; }

        [XmlAttribute]
        public int index { get; set; }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public bool result { get; set; }

        /// <summary>
        /// Written in xs:dateTime form, but only when resultTimeSpecified is true.
        /// </summary>
        [XmlAttribute]
        public DateTime resultTime { get; set; }

        /// <summary>
        /// XmlSerializer's Specified pattern: while false, resultTime is not written. On reading,
        /// it becomes true only when the attribute is present.
        /// </summary>
        [XmlIgnore]
        public bool resultTimeSpecified { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class segmentResultListSegmentResultSequenceResultList
    {
        [XmlElement("sequenceResult")]
        public segmentResultListSegmentResultSequenceResultListSequenceResult[] sequenceResult { get; set; }

        /// <summary>
        /// Held as a string but declared as xs:integer, so the text is written as given.
        /// </summary>
        [XmlAttribute(DataType = "integer")]
        public string count { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class segmentResultListSegmentResultSequenceResultListSequenceResult
    {
        [XmlAttribute]
        public compType compType { get; set; }

        [XmlAttribute]
        public string objGroup { get; set; }

        [XmlAttribute]
        public string objPos { get; set; }

        [XmlAttribute]
        public int index { get; set; }

        [XmlAttribute]
        public string reference { get; set; }

        [XmlAttribute]
        public string measType { get; set; }

        /// <summary>
        /// Written as "true" or "false".
        /// </summary>
        [XmlAttribute]
        public bool result { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class fuseResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class multiFuseResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class relayResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class screwResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class scanResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class cameraResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class housingResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class wireResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class spliceResultList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class grommetResultList
    {
    }
}
