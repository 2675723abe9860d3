using System;
using System.Xml.Serialization;

// Types of the Krosy "visualcontrol V_0_1" schema that the generated classes here name and no file holds; nothing
// reads their content, so they carry none (their elements are skipped when read).
namespace ClipTest.Interface.Zallalor
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class fuseList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class multiFuseList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class relayList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class screwList
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class program
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class torque
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class angle
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class picture
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class screwListScrewComponentListComponent
    {
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.zallalor.com/kroscada/namespaces/krosy/visualcontrol/V_0_1")]
    public partial class scanListScan
    {
    }
}
