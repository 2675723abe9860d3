/*
 * Maps a clip list XML element to objects for XmlSerializer. clipList holds the repeated clip
 * children plus a count attribute, and each clipListClip carries only index and ident attributes.
 * Reading fills the array in document order, and writing emits one clip element per array entry.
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
    public partial class clipList
    {

        private clipListClip[] clipField;

        private int countField;

        /// <summary>
        /// With no array wrapper attribute, each entry is written as a sibling clip element
        /// directly under the list, and a null array writes no clip elements.
        /// </summary>
        [XmlElement("clip")]
        public clipListClip[] clip
        {
            get
            {
                return clipField;
            }
            set
            {
                clipField = value;
            }
        }

        /// <summary>
        /// Written exactly as set and never derived from clip.Length, so replacing the array leaves
        /// count unchanged: three clips with count 0 still serialize as count="0".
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
    public partial class clipListClip
    {

        private int indexField;

        private string identField;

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

        /// <summary>
        /// A null ident leaves the attribute out, while index, being an int, is always written and
        /// reads back as 0 when absent.
        /// </summary>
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
