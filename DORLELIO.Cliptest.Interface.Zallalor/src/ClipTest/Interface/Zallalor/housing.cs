/*
 * Describes a housing list for XmlSerializer. Each housing has abgrif text, a pin list, a nested
 * wireList and a program as child elements, plus index and ident attributes. Each pin carries
 * pinart and kanr as child text and index as an attribute. This nesting lets one document relate
 * each housing to its pins and to a list of wires in the same shared namespace.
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
    public partial class housingList
    {

        private housingListHousing[] housingField;

        private int countField;

        /// <summary>
        /// Each housing element sits directly under housingList in array order, and a null array
        /// writes none.
        /// </summary>
        [XmlElement("housing")]
        public housingListHousing[] housing
        {
            get
            {
                return housingField;
            }
            set
            {
                housingField = value;
            }
        }

        /// <summary>
        /// Not computed from housing.Length; it is written exactly as assigned.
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
    public partial class housingListHousing
    {

        private string abgrifField;

        private housingListHousingPinList pinListField;

        private wireList wireListField;

        private program programField;

        private int indexField;

        private string identField;

        /// <summary>
        /// Without XmlAttribute this is a child element named abgrif, and a null value omits it.
        /// </summary>
        public string abgrif
        {
            get
            {
                return abgrifField;
            }
            set
            {
                abgrifField = value;
            }
        }

        /// <summary>
        /// A single nested object rather than an array: a null pinList leaves out the whole pinList
        /// element together with its pins.
        /// </summary>
        public housingListHousingPinList pinList
        {
            get
            {
                return pinListField;
            }
            set
            {
                pinListField = value;
            }
        }

        /// <summary>
        /// Reuses the same wireList type that component can hold directly. Here the element name
        /// comes from the property, and since wireList also has XmlRoot it can be read as a
        /// standalone document too.
        /// </summary>
        public wireList wireList
        {
            get
            {
                return wireListField;
            }
            set
            {
                wireListField = value;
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

    [Serializable()]
    [XmlType(AnonymousType = true, Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class housingListHousingPinList
    {

        private housingListHousingPinListPin[] pinField;

        private int countField;

        /// <summary>
        /// Pin elements are written directly under pinList without a wrapper, one per array entry.
        /// </summary>
        [XmlElement("pin")]
        public housingListHousingPinListPin[] pin
        {
            get
            {
                return pinField;
            }
            set
            {
                pinField = value;
            }
        }

        /// <summary>
        /// Stored separately from pin.Length and written as set, so the two agree only if callers
        /// keep them so.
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
    public partial class housingListHousingPinListPin
    {

        private string pinartField;

        private string kanrField;

        private int indexField;

        /// <summary>
        /// pinart and kanr are child elements and are omitted when null, while index is an
        /// attribute that is always written.
        /// </summary>
        public string pinart
        {
            get
            {
                return pinartField;
            }
            set
            {
                pinartField = value;
            }
        }

        public string kanr
        {
            get
            {
                return kanrField;
            }
            set
            {
                kanrField = value;
            }
        }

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
    }
}
