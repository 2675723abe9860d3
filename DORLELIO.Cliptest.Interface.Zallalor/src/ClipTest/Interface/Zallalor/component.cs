/*
 * Holds the mixed content of a component element: any number of list elements of eleven kinds,
 * kept in one object array in document order so different kinds can interleave.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace ClipTest.Interface.Zallalor
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [XmlRoot(Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1",
        IsNullable = false)]
    public partial class component
    {

        private object[] itemsField;

        /// <summary>
        /// Each attribute pairs an element name with a type. Reading picks the type from the
        /// element name, and writing picks the name from each item's runtime type, so an item of an
        /// unlisted type cannot be serialized and readers must type-test entries before casting.
        /// </summary>
        [XmlElement("cameraList", typeof(cameraList))]
        [XmlElement("clipList", typeof(clipList))]
        [XmlElement("fuseList", typeof(fuseList))]
        [XmlElement("grommetList", typeof(grommetList))]
        [XmlElement("housingList", typeof(housingList))]
        [XmlElement("multiFuseList", typeof(multiFuseList))]
        [XmlElement("relayList", typeof(relayList))]
        [XmlElement("scanList", typeof(scanList))]
        [XmlElement("screwList", typeof(screwList))]
        [XmlElement("spliceList", typeof(spliceList))]
        [XmlElement("wireList", typeof(wireList))]
        public object[] Items
        {
            get
            {
                return itemsField;
            }
            set
            {
                itemsField = value;
            }
        }
    }
}
