/*
 * Maps an answer's root element for XmlSerializer: three string attributes and a mixed list of
 * component lists. Each list is read into the type its element name selects.
 */
using System;
using System.Xml.Serialization;
using ClipTest.Interface.Zallalor;

namespace DORLELIO.Cliptest.Interface.Zallalor.Model.Request.V_0_1
{
    /// <summary>
    /// Krosy's answer to a workingRequest (schema "visualcontrol V_0_1"): the board (kfb) of the order and the component
    /// lists to check, written from the members the plug-in reads.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [XmlRoot(Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1", IsNullable = false)]
    public partial class workingData
    {
        /// <summary>
        /// With no XmlArray attribute, the items sit inside one wrapper element named component.
        /// The element name picks the item type, and document order is kept. Lists whose types
        /// declare no members, such as fuseList or relayList, are read as empty objects. Null items
        /// are left out when writing.
        /// </summary>
        [XmlArrayItem("cameraList", typeof(cameraList), IsNullable = false)]
        [XmlArrayItem("clipList", typeof(clipList), IsNullable = false)]
        [XmlArrayItem("fuseList", typeof(fuseList), IsNullable = false)]
        [XmlArrayItem("grommetList", typeof(grommetList), IsNullable = false)]
        [XmlArrayItem("housingList", typeof(housingList), IsNullable = false)]
        [XmlArrayItem("multiFuseList", typeof(multiFuseList), IsNullable = false)]
        [XmlArrayItem("relayList", typeof(relayList), IsNullable = false)]
        [XmlArrayItem("scanList", typeof(scanList), IsNullable = false)]
        [XmlArrayItem("screwList", typeof(screwList), IsNullable = false)]
        [XmlArrayItem("spliceList", typeof(spliceList), IsNullable = false)]
        [XmlArrayItem("wireList", typeof(wireList), IsNullable = false)]
        public object[] component { get; set; }

        /// <summary>
        /// A null value leaves the attribute out when writing; an absent attribute reads back as
        /// null.
        /// </summary>
        [XmlAttribute]
        public string device { get; set; }

        [XmlAttribute]
        public string intksk { get; set; }

        [XmlAttribute]
        public string kfb { get; set; }
    }
}
