/*
 * Has the same shape as the clip list. grommetList wraps repeated grommet elements and a count
 * attribute, and each grommetListGrommet carries only index and ident attributes.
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
    public partial class grommetList
    {

        private grommetListGrommet[] grommetField;

        private int countField;

        /// <summary>
        /// Entries appear as direct grommet children in array order, and a null array writes none.
        /// </summary>
        [XmlElement("grommet")]
        public grommetListGrommet[] grommet
        {
            get
            {
                return grommetField;
            }
            set
            {
                grommetField = value;
            }
        }

        /// <summary>
        /// Independent of grommet.Length: the value is written exactly as set, so it stays in step
        /// with the array only if the caller updates it when replacing the array.
        /// </summary>
        [XmlAttribute()]
        public int count
        {
            get
            {
                return countField;
            }
            set
            {
                countField = value;
            }
        }
    }

    [Serializable()]
    [XmlType(AnonymousType = true, Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class grommetListGrommet
    {

        private int indexField;

        private string identField;

        /// <summary>
        /// Being an int, index is always written, as 0 when never set, while a null ident is
        /// omitted.
        /// </summary>
        [XmlAttribute()]
        public int index
        {
            get
            {
                return indexField;
            }
            set
            {
                indexField = value;
            }
        }

        [XmlAttribute()]
        public string ident
        {
            get
            {
                return identField;
            }
            set
            {
                identField = value;
            }
        }
    }
}
