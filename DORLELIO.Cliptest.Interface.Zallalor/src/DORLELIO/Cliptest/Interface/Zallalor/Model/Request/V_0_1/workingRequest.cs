using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Interface.Zallalor.Model.Request.V_0_1
{
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.8.3928.0")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [XmlRoot(Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1", IsNullable = false)]
    public class workingRequest
    {
        private string deviceField;
        private string intkskField;
        private string scannedField;
        private string setupField;

        [XmlAttribute]
        public string device {
            get {
                return deviceField;
            }
            set {
                deviceField = value;
            }
        }

        [XmlAttribute]
        public string intksk {
            get {
                return intkskField;
            }
            set {
                intkskField = value;
            }
        }

        [XmlAttribute]
        public string scanned {
            get {
                return scannedField;
            }
            set {
                scannedField = value;
            }
        }

        [XmlAttribute]
        public string setup {
            get {
                return setupField;
            }
            set {
                setupField = value;
            }
        }
    }
}
