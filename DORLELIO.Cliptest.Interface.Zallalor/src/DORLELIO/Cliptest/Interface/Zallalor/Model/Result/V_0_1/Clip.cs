using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Interface.Zallalor.Model.Result.V_0_1
{
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public class grommetResultListGrommetResult
    {
        private double ksLlOpenMembraneLowLimitField;

        private bool ksLlOpenMembraneLowLimitFieldSpecified;

        private double ksHlOpenMembraneHighLimitField;

        private bool ksHlOpenMembraneHighLimitFieldSpecified;

        private double mbLlClosedMembraneLowLimitField;

        private bool mbLlClosedMembraneLowLimitFieldSpecified;

        private double mbHlClosedMembraneHighLimitField;

        private bool mbHlClosedMembraneHighLimitFieldSpecified;

        private double ksOpenMembraneResultField;

        private bool ksOpenMembraneResultFieldSpecified;

        private string ioResultOverAllField;

        private string mbioPartResultField;

        private int indexField;

        private string identField;

        private bool resultField;

        public double ksLlOpenMembraneLowLimit
        {
            get
            {
                return ksLlOpenMembraneLowLimitField;
            }
            set
            {
                ksLlOpenMembraneLowLimitField = value;
            }
        }

        [XmlIgnore]
        public bool ksLlOpenMembraneLowLimitSpecified
        {
            get
            {
                return ksLlOpenMembraneLowLimitFieldSpecified;
            }
            set
            {
                ksLlOpenMembraneLowLimitFieldSpecified = value;
            }
        }

        public double ksHlOpenMembraneHighLimit
        {
            get
            {
                return ksHlOpenMembraneHighLimitField;
            }
            set
            {
                ksHlOpenMembraneHighLimitField = value;
            }
        }

        [XmlIgnore]
        public bool ksHlOpenMembraneHighLimitSpecified
        {
            get
            {
                return ksHlOpenMembraneHighLimitFieldSpecified;
            }
            set
            {
                ksHlOpenMembraneHighLimitFieldSpecified = value;
            }
        }

        public double mbLlClosedMembraneLowLimit
        {
            get
            {
                return mbLlClosedMembraneLowLimitField;
            }
            set
            {
                mbLlClosedMembraneLowLimitField = value;
            }
        }

        [XmlIgnore]
        public bool mbLlClosedMembraneLowLimitSpecified
        {
            get
            {
                return mbLlClosedMembraneLowLimitFieldSpecified;
            }
            set
            {
                mbLlClosedMembraneLowLimitFieldSpecified = value;
            }
        }

        public double mbHlClosedMembraneHighLimit
        {
            get
            {
                return mbHlClosedMembraneHighLimitField;
            }
            set
            {
                mbHlClosedMembraneHighLimitField = value;
            }
        }

        [XmlIgnore]
        public bool mbHlClosedMembraneHighLimitSpecified
        {
            get
            {
                return mbHlClosedMembraneHighLimitFieldSpecified;
            }
            set
            {
                mbHlClosedMembraneHighLimitFieldSpecified = value;
            }
        }

        public double ksOpenMembraneResult
        {
            get
            {
                return ksOpenMembraneResultField;
            }
            set
            {
                ksOpenMembraneResultField = value;
            }
        }

        [XmlIgnore]
        public bool ksOpenMembraneResultSpecified
        {
            get
            {
                return ksOpenMembraneResultFieldSpecified;
            }
            set
            {
                ksOpenMembraneResultFieldSpecified = value;
            }
        }

        public string ioResultOverAll
        {
            get
            {
                return ioResultOverAllField;
            }
            set
            {
                ioResultOverAllField = value;
            }
        }

        public string mbioPartResult
        {
            get
            {
                return mbioPartResultField;
            }
            set
            {
                mbioPartResultField = value;
            }
        }

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
        public bool result
        {
            get
            {
                return resultField;
            }
            set
            {
                resultField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [XmlRoot(Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1", IsNullable = false)]
    public class clipResultList
    {
        private clipResultListClipResult[] clipResultField;

        private int countField;

        [XmlElement("clipResult")]
        public clipResultListClipResult[] clipResult
        {
            get
            {
                return clipResultField;
            }
            set
            {
                clipResultField = value;
            }
        }

        [XmlAttribute]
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

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public class clipResultListClipResult
    {
        private int indexField;

        private string identField;

        private bool resultField;

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
        public bool result
        {
            get
            {
                return resultField;
            }
            set
            {
                resultField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [XmlRoot(Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1", IsNullable = false)]
    public class componentResult
    {
        private fuseResultList fuseResultListField;

        private multiFuseResultList multiFuseResultListField;

        private relayResultList relayResultListField;

        private screwResultList screwResultListField;

        private scanResultList scanResultListField;

        private cameraResultList cameraResultListField;

        private housingResultList housingResultListField;

        private wireResultList wireResultListField;

        private spliceResultList spliceResultListField;

        private grommetResultList grommetResultListField;

        private clipResultList clipResultListField;

        public fuseResultList fuseResultList
        {
            get
            {
                return fuseResultListField;
            }
            set
            {
                fuseResultListField = value;
            }
        }

        public multiFuseResultList multiFuseResultList
        {
            get
            {
                return multiFuseResultListField;
            }
            set
            {
                multiFuseResultListField = value;
            }
        }

        public relayResultList relayResultList
        {
            get
            {
                return relayResultListField;
            }
            set
            {
                relayResultListField = value;
            }
        }

        public screwResultList screwResultList
        {
            get
            {
                return screwResultListField;
            }
            set
            {
                screwResultListField = value;
            }
        }

        public scanResultList scanResultList
        {
            get
            {
                return scanResultListField;
            }
            set
            {
                scanResultListField = value;
            }
        }

        public cameraResultList cameraResultList
        {
            get
            {
                return cameraResultListField;
            }
            set
            {
                cameraResultListField = value;
            }
        }

        public housingResultList housingResultList
        {
            get
            {
                return housingResultListField;
            }
            set
            {
                housingResultListField = value;
            }
        }

        public wireResultList wireResultList
        {
            get
            {
                return wireResultListField;
            }
            set
            {
                wireResultListField = value;
            }
        }

        public spliceResultList spliceResultList
        {
            get
            {
                return spliceResultListField;
            }
            set
            {
                spliceResultListField = value;
            }
        }

        public grommetResultList grommetResultList
        {
            get
            {
                return grommetResultListField;
            }
            set
            {
                grommetResultListField = value;
            }
        }

        public clipResultList clipResultList
        {
            get
            {
                return clipResultListField;
            }
            set
            {
                clipResultListField = value;
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [XmlRoot(Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1", IsNullable = false)]
    public class workingResult
    {
        private sequencerResult sequencerResultField;

        private componentResult componentResultField;

        private string deviceField;

        private int stationField;

        private bool stationFieldSpecified;

        private string intkskField;

        private DateTime scannedField;

        private string setupField;

        private string operatorField;

        private bool resultField;

        private DateTime resultTimeField;

        private bool resultTimeFieldSpecified;

        private DateTime startField;

        private bool startFieldSpecified;

        private DateTime endField;

        private bool endFieldSpecified;

        public sequencerResult sequencerResult
        {
            get
            {
                return sequencerResultField;
            }
            set
            {
                sequencerResultField = value;
            }
        }

        public componentResult componentResult
        {
            get
            {
                return componentResultField;
            }
            set
            {
                componentResultField = value;
            }
        }

        [XmlAttribute]
        public string device
        {
            get
            {
                return deviceField;
            }
            set
            {
                deviceField = value;
            }
        }

        [XmlAttribute]
        public int station
        {
            get
            {
                return stationField;
            }
            set
            {
                stationField = value;
            }
        }

        [XmlIgnore]
        public bool stationSpecified
        {
            get
            {
                return stationFieldSpecified;
            }
            set
            {
                stationFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public string intksk
        {
            get
            {
                return intkskField;
            }
            set
            {
                intkskField = value;
            }
        }

        [XmlAttribute]
        public DateTime scanned
        {
            get
            {
                return scannedField;
            }
            set
            {
                scannedField = value;
            }
        }

        [XmlAttribute]
        public string setup
        {
            get
            {
                return setupField;
            }
            set
            {
                setupField = value;
            }
        }

        [XmlAttribute]
        public string @operator
        {
            get
            {
                return operatorField;
            }
            set
            {
                operatorField = value;
            }
        }

        [XmlAttribute]
        public bool result
        {
            get
            {
                return resultField;
            }
            set
            {
                resultField = value;
            }
        }

        [XmlAttribute]
        public DateTime resultTime
        {
            get
            {
                return resultTimeField;
            }
            set
            {
                resultTimeField = value;
            }
        }

        [XmlIgnore]
        public bool resultTimeSpecified
        {
            get
            {
                return resultTimeFieldSpecified;
            }
            set
            {
                resultTimeFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public DateTime start
        {
            get
            {
                return startField;
            }
            set
            {
                startField = value;
            }
        }

        [XmlIgnore]
        public bool startSpecified
        {
            get
            {
                return startFieldSpecified;
            }
            set
            {
                startFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public DateTime end
        {
            get
            {
                return endField;
            }
            set
            {
                endField = value;
            }
        }

        [XmlIgnore]
        public bool endSpecified
        {
            get
            {
                return endFieldSpecified;
            }
            set
            {
                endFieldSpecified = value;
            }
        }
    }
}
