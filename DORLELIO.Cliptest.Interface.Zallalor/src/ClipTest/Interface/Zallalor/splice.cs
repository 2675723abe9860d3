/*
 * Maps a splice list for XmlSerializer. Each splice has repeated branchList elements, a program
 * child, and index and name attributes. Each branch list holds one branch text element and a count
 * attribute. Unlike most other entries here, a splice is identified by name rather than ident.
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
    public partial class spliceList
    {

        private spliceListSplice[] spliceField;

        private int countField;

        /// <summary>
        /// Splice elements are written directly under spliceList in array order, and a null array
        /// writes none.
        /// </summary>
        [XmlElement("splice")]
        public spliceListSplice[] splice
        {
            get
            {
                return spliceField;
            }
            set
            {
                spliceField = value;
            }
        }

        /// <summary>
        /// Written as set and not tied to splice.Length.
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
    public partial class spliceListSplice
    {

        private spliceListSpliceBranchList[] branchListField;

        private program programField;

        private int indexField;

        private string nameField;

        /// <summary>
        /// An array with no wrapper, so several branchList elements can appear in a row under one
        /// splice, each becoming one entry in document order.
        /// </summary>
        [XmlElement("branchList")]
        public spliceListSpliceBranchList[] branchList
        {
            get
            {
                return branchListField;
            }
            set
            {
                branchListField = value;
            }
        }

        public program program
        {
            get
            {
                return programField;
            }
            set
            {
                programField = value;
            }
        }

        /// <summary>
        /// Always written, as 0 when unset, while a null name is omitted.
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
        public string name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }
    }

    [Serializable()]
    [XmlType(AnonymousType = true, Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class spliceListSpliceBranchList
    {

        /// <summary>
        /// Each branch list holds a single branch string, and its count attribute is stored
        /// separately, with nothing here relating the two.
        /// </summary>
        private string branchField;

        private int countField;

        public string branch
        {
            get
            {
                return branchField;
            }
            set
            {
                branchField = value;
            }
        }

        /// <summary>
        /// An int attribute, so it is always written and reads back as 0 when missing.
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
}
