using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using DORLELIO.Cliptest.Interface.Zallalor.Model.Request.V_0_1;
using DORLELIO.Cliptest.Interface.Zallalor.Model.Result.V_0_1;

namespace DORLELIO.Cliptest.Interface.Zallalor.Misc.Xml
{
    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [XmlRoot(Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1", IsNullable = false)]
    public class workingResponse
    {
        private workingResponseErrors errorsField;

        private string deviceField;

        private string intkskField;

        private string scannedField;

        private string setupField;

        private string statusField;

        public workingResponseErrors errors
        {
            get
            {
                return errorsField;
            }
            set
            {
                errorsField = value;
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
        public string scanned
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
        public string status
        {
            get
            {
                return statusField;
            }
            set
            {
                statusField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public class workingResponseErrors
    {
        private workingResponseErrorsError[] errorField;

        private string countField;

        [XmlElement("error")]
        public workingResponseErrorsError[] error
        {
            get
            {
                return errorField;
            }
            set
            {
                errorField = value;
            }
        }

        [XmlAttribute]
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

    [GeneratedCode("xsd", "4.8.3928.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public class workingResponseErrorsError
    {
        private string codeField;

        private string langField;

        private string valueField;

        [XmlAttribute]
        public string code
        {
            get
            {
                return codeField;
            }
            set
            {
                codeField = value;
            }
        }

        [XmlAttribute]
        public string lang
        {
            get
            {
                return langField;
            }
            set
            {
                langField = value;
            }
        }

        [XmlText]
        public string Value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
            }
        }
    }

    [XmlRoot(Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class krosy
    {
        private krosyHeader headerField;

        private krosyBody bodyField;

        public krosyHeader header
        {
            get
            {
                return headerField;
            }
            set
            {
                headerField = value;
            }
        }

        public krosyBody body
        {
            get
            {
                return bodyField;
            }
            set
            {
                bodyField = value;
            }
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class krosyHeader
    {
        private int requestIDField;

        private int responseIDField;

        private bool responseIDFieldSpecified;

        private krosyHeaderSourceHost sourceHostField;

        private krosyHeaderTargetHost targetHostField;

        private krosyHeaderEmbeddedBinaries embeddedBinariesField;

        public int requestID
        {
            get
            {
                return requestIDField;
            }
            set
            {
                requestIDField = value;
            }
        }

        public int responseID
        {
            get
            {
                return responseIDField;
            }
            set
            {
                responseIDField = value;
            }
        }

        [XmlIgnore]
        public bool responseIDSpecified
        {
            get
            {
                return responseIDFieldSpecified;
            }
            set
            {
                responseIDFieldSpecified = value;
            }
        }

        public krosyHeaderSourceHost sourceHost
        {
            get
            {
                return sourceHostField;
            }
            set
            {
                sourceHostField = value;
            }
        }

        public krosyHeaderTargetHost targetHost
        {
            get
            {
                return targetHostField;
            }
            set
            {
                targetHostField = value;
            }
        }

        public krosyHeaderEmbeddedBinaries embeddedBinaries
        {
            get
            {
                return embeddedBinariesField;
            }
            set
            {
                embeddedBinariesField = value;
            }
        }
    }
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class krosyHeaderSourceHost
    {
        private string hostnameField;

        private string ipAddressField;

        private string macAddressField;

        public string hostname
        {
            get
            {
                return hostnameField;
            }
            set
            {
                hostnameField = value;
            }
        }

        public string ipAddress
        {
            get
            {
                return ipAddressField;
            }
            set
            {
                ipAddressField = value;
            }
        }

        public string macAddress
        {
            get
            {
                return macAddressField;
            }
            set
            {
                macAddressField = value;
            }
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class krosyHeaderTargetHost
    {
        private string hostnameField;

        private string ipAddressField;

        private string macAddressField;

        public string hostname
        {
            get
            {
                return hostnameField;
            }
            set
            {
                hostnameField = value;
            }
        }

        public string ipAddress
        {
            get
            {
                return ipAddressField;
            }
            set
            {
                ipAddressField = value;
            }
        }

        public string macAddress
        {
            get
            {
                return macAddressField;
            }
            set
            {
                macAddressField = value;
            }
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class krosyHeaderEmbeddedBinaries
    {
        private string allowedField;

        private string encodingField;

        [XmlAttribute]
        public string allowed
        {
            get
            {
                return allowedField;
            }
            set
            {
                allowedField = value;
            }
        }

        [XmlAttribute]
        public string encoding
        {
            get
            {
                return encodingField;
            }
            set
            {
                encodingField = value;
            }
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class krosyBody
    {
        private krosyBodyVisualControl visualControlField;

        public krosyBodyVisualControl visualControl
        {
            get
            {
                return visualControlField;
            }
            set
            {
                visualControlField = value;
            }
        }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class krosyBodyVisualControl
    {
        private object itemField;

        [XmlElement("workingData", typeof(workingData))]
        [XmlElement("workingRequest", typeof(workingRequest))]
        [XmlElement("workingResponse", typeof(workingResponse))]
        [XmlElement("workingResult", typeof(workingResult))]
        public object Item
        {
            get
            {
                return itemField;
            }
            set
            {
                itemField = value;
            }
        }
    }
}
