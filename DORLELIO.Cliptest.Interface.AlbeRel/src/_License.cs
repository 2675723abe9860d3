using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

[GeneratedCodeAttribute("svcutil", "4.7.3062.0")]
[SerializableAttribute()]
[XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/DORLELIO.Works.BEC2.Service.Library")]
public enum _License {
    
    License_Invalid,
    
    License_5cnt,
    
    License_10cnt,
    
    License_20cnt,
    
    License_50cnt,
    
    License_100cnt,
}
