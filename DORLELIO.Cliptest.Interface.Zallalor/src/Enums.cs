using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.customer.example/namespaces/visualcontrol/V_0_1")]
public enum compType {
    
    fuse,
    
    relay,
    
    screw,
    
    scan,
    
    camera,
    
    housing,
    
    wire,
    
    splice,
    
    grommet,
    
    clip,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.customer.example/namespaces/visualcontrol/V_0_1")]
public enum direction {
    
    loosen,
    
    tighten,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.customer.example/namespaces/visualcontrol/V_0_1")]
public enum programEncoding {
    
    Base64,
}
