/*
 * Maps several device sections to XmlSerializer classes: a screw entry with tightening settings
 * and a component list, the scan and camera lists with their pictures, and the wire list with its
 * wire ends. On the screw, direction, maxBoltTry and maxNutTry each pair with a Specified flag
 * that decides whether the element is written at all. Cameras, wires and screws each hold a
 * program child, and the wireList type is also nested inside housings. List classes share one
 * pattern: repeated children written without a wrapper plus a separately stored count attribute.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace ClipTest.Interface.Zallalor
{
    [Serializable()]
    [XmlType(AnonymousType = true, Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class screwListScrew
    {

        /// <summary>
        /// Written only when directionSpecified is true; after reading, the flag is true only if a
        /// direction element was present.
        /// </summary>
        private direction directionField;

        /// <summary>
        /// Backing store for directionSpecified. It stays false unless set by a caller or by the
        /// serializer on reading.
        /// </summary>
        private bool directionFieldSpecified;

        private torque torqueField;

        private angle angleField;

        private torque surfaceTorqueField;

        private angle surfaceAngleField;

        private int maxBoltTryField;

        private bool maxBoltTryFieldSpecified;

        private int maxNutTryField;

        private bool maxNutTryFieldSpecified;

        private screwListScrewComponentList componentListField;

        private program programField;

        private int indexField;

        private string identField;

        public direction direction
        {
            get
            {
                return directionField;
            }
            set
            {
                directionField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML. The serializer still consults it through
        /// the name suffix Specified, so renaming either property breaks the pairing.
        /// </summary>
        [XmlIgnore()]
        public bool directionSpecified
        {
            get
            {
                return directionFieldSpecified;
            }
            set
            {
                directionFieldSpecified = value;
            }
        }

        /// <summary>
        /// Unlike direction, torque, angle and their surface counterparts have no Specified
        /// companion, so their presence depends only on the value assigned.
        /// </summary>
        public torque torque
        {
            get
            {
                return torqueField;
            }
            set
            {
                torqueField = value;
            }
        }

        public angle angle
        {
            get
            {
                return angleField;
            }
            set
            {
                angleField = value;
            }
        }

        /// <summary>
        /// Reuses the torque type, and surfaceAngle reuses angle, so each pair has one shape and
        /// differs only in element name.
        /// </summary>
        public torque surfaceTorque
        {
            get
            {
                return surfaceTorqueField;
            }
            set
            {
                surfaceTorqueField = value;
            }
        }

        public angle surfaceAngle
        {
            get
            {
                return surfaceAngleField;
            }
            set
            {
                surfaceAngleField = value;
            }
        }

        /// <summary>
        /// Example: maxBoltTry = 3 with maxBoltTrySpecified false writes no maxBoltTry element, and
        /// setting both writes 3. Reading a document without the element leaves 0 and false, which
        /// tells absence apart from an explicit 0.
        /// </summary>
        public int maxBoltTry
        {
            get
            {
                return maxBoltTryField;
            }
            set
            {
                maxBoltTryField = value;
            }
        }

        /// <summary>
        /// Must be set to true alongside maxBoltTry, or the value is dropped on writing.
        /// </summary>
        [XmlIgnore()]
        public bool maxBoltTrySpecified
        {
            get
            {
                return maxBoltTryFieldSpecified;
            }
            set
            {
                maxBoltTryFieldSpecified = value;
            }
        }

        /// <summary>
        /// Follows the same pattern with maxNutTrySpecified: the value is written only while that
        /// flag is true.
        /// </summary>
        public int maxNutTry
        {
            get
            {
                return maxNutTryField;
            }
            set
            {
                maxNutTryField = value;
            }
        }

        [XmlIgnore()]
        public bool maxNutTrySpecified
        {
            get
            {
                return maxNutTryFieldSpecified;
            }
            set
            {
                maxNutTryFieldSpecified = value;
            }
        }

        /// <summary>
        /// A single child element, and a null value leaves out the whole componentList.
        /// </summary>
        public screwListScrewComponentList componentList
        {
            get
            {
                return componentListField;
            }
            set
            {
                componentListField = value;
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
        /// Always written as an attribute, as 0 when unset. ident is written only when non-null.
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

    [Serializable()]
    [XmlType(AnonymousType = true, Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class screwListScrewComponentList
    {

        private screwListScrewComponentListComponent[] componentField;

        private int countField;

        /// <summary>
        /// Component elements sit directly under componentList, one per entry and in array order.
        /// </summary>
        [XmlElement("component")]
        public screwListScrewComponentListComponent[] component
        {
            get
            {
                return componentField;
            }
            set
            {
                componentField = value;
            }
        }

        /// <summary>
        /// Written as assigned and not tied to component.Length.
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
    [XmlRoot(Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1",
        IsNullable = false)]
    public partial class scanList
    {

        /// <summary>
        /// Repeated scan entries are stored without a wrapper element, in document order.
        /// </summary>
        private scanListScan[] scanField;

        private int countField;

        /// <summary>
        /// A null array writes no scan elements.
        /// </summary>
        [XmlElement("scan")]
        public scanListScan[] scan
        {
            get
            {
                return scanField;
            }
            set
            {
                scanField = value;
            }
        }

        /// <summary>
        /// Independent of scan.Length, like the other list counts.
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
    [XmlRoot(Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1",
        IsNullable = false)]
    public partial class cameraList
    {

        /// <summary>
        /// Repeated camera entries are stored directly under cameraList.
        /// </summary>
        private cameraListCamera[] cameraField;

        private int countField;

        [XmlElement("camera")]
        public cameraListCamera[] camera
        {
            get
            {
                return cameraField;
            }
            set
            {
                cameraField = value;
            }
        }

        /// <summary>
        /// Not computed from camera.Length.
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
    public partial class cameraListCamera
    {

        /// <summary>
        /// The nested picture list gives each camera its own counted set of picture elements.
        /// </summary>
        private cameraListCameraPictureList pictureListField;

        private program programField;

        private int indexField;

        private string identField;

        private string nameField;

        public cameraListCameraPictureList pictureList
        {
            get
            {
                return pictureListField;
            }
            set
            {
                pictureListField = value;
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

        /// <summary>
        /// name is a third attribute alongside index and ident, omitted when null.
        /// </summary>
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
    public partial class cameraListCameraPictureList
    {

        private picture[] pictureField;

        private int countField;

        /// <summary>
        /// Each picture entry is written as a picture element directly under pictureList.
        /// </summary>
        [XmlElement("picture")]
        public picture[] picture
        {
            get
            {
                return pictureField;
            }
            set
            {
                pictureField = value;
            }
        }

        /// <summary>
        /// Written as set and separate from picture.Length.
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
    [XmlRoot(Namespace =
        "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1",
        IsNullable = false)]
    public partial class wireList
    {

        /// <summary>
        /// Serves both as a root element and as a child of a housing, with wire entries written
        /// directly under it.
        /// </summary>
        private wireListWire[] wireField;

        private int countField;

        [XmlElement("wire")]
        public wireListWire[] wire
        {
            get
            {
                return wireField;
            }
            set
            {
                wireField = value;
            }
        }

        /// <summary>
        /// Not derived from wire.Length.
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
    public partial class wireListWire
    {

        /// <summary>
        /// Holds this wire's ends as a nested list element, and a null value omits it.
        /// </summary>
        private wireListWireWireEndList wireEndListField;

        /// <summary>
        /// A plain string child element, omitted when null.
        /// </summary>
        private string ltgnrField;

        /// <summary>
        /// lart through kdltgnr are typed as object, so the serializer decides their runtime type.
        /// Code reading them must test the type before casting, and values assigned for writing
        /// need a type the serializer can handle.
        /// </summary>
        private object lartField;

        private object lquersField;

        private object farb1Field;

        private object farb2Field;

        private object farb3Field;

        private object lksumField;

        private object ltgtypField;

        private object kdltgnrField;

        private program programField;

        private int indexField;

        private string identField;

        private string nameField;

        public wireListWireWireEndList wireEndList
        {
            get
            {
                return wireEndListField;
            }
            set
            {
                wireEndListField = value;
            }
        }

        public string ltgnr
        {
            get
            {
                return ltgnrField;
            }
            set
            {
                ltgnrField = value;
            }
        }

        public object lart
        {
            get
            {
                return lartField;
            }
            set
            {
                lartField = value;
            }
        }

        public object lquers
        {
            get
            {
                return lquersField;
            }
            set
            {
                lquersField = value;
            }
        }

        public object farb1
        {
            get
            {
                return farb1Field;
            }
            set
            {
                farb1Field = value;
            }
        }

        public object farb2
        {
            get
            {
                return farb2Field;
            }
            set
            {
                farb2Field = value;
            }
        }

        public object farb3
        {
            get
            {
                return farb3Field;
            }
            set
            {
                farb3Field = value;
            }
        }

        public object lksum
        {
            get
            {
                return lksumField;
            }
            set
            {
                lksumField = value;
            }
        }

        public object ltgtyp
        {
            get
            {
                return ltgtypField;
            }
            set
            {
                ltgtypField = value;
            }
        }

        public object kdltgnr
        {
            get
            {
                return kdltgnrField;
            }
            set
            {
                kdltgnrField = value;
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

        /// <summary>
        /// Like camera, a wire carries index, ident and name attributes. Only index is written when
        /// unset.
        /// </summary>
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
    public partial class wireListWireWireEndList
    {

        private wireListWireWireEndListWireEnd[] wireEndField;

        /// <summary>
        /// Typed as string here rather than int as in the other lists, so any text is accepted on
        /// reading and a null omits the attribute. For example, "2" is kept as text and never
        /// compared with wireEnd.Length.
        /// </summary>
        private string countField;

        /// <summary>
        /// Wire end elements are written directly under wireEndList in array order.
        /// </summary>
        [XmlElement("wireEnd")]
        public wireListWireWireEndListWireEnd[] wireEnd
        {
            get
            {
                return wireEndField;
            }
            set
            {
                wireEndField = value;
            }
        }

        [XmlAttribute()]
        public string count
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
    public partial class wireListWireWireEndListWireEnd
    {

        /// <summary>
        /// abgrif and kanr are child elements omitted when null, while index is an attribute that
        /// is always written.
        /// </summary>
        private string abgrifField;

        private string kanrField;

        private int indexField;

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
