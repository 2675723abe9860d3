using System;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.DataTypes;

/// <summary>
/// Keep alive message send by master and slave contains timeout description
/// </summary>
[Serializable]
[XmlRoot(ElementName = "KeepAliveMessage")]
public class KeepAliveMessage
{
    /// <summary>
    /// Keep alive timeout is time between keep alive messages send by either master or slave 
    /// </summary>
    [XmlElement("Timeout")] public int Timeout { get; set; }

    /// <summary>
    /// Tolerance factor is defines how many times timeout can be missed by partner when device is considered as gone offline 
    /// </summary>
    [XmlElement("ToleranceFactor")] public int ToleranceFactor { get; set; }


    /// <summary>
    /// Derived from the two stored values, so it is not written to XML. Example: Timeout 500 and
    /// ToleranceFactor 4 give 2000, in Timeout's unit.
    /// </summary>
    [XmlIgnore]
    public int ConnectionLostTimeout => Timeout * ToleranceFactor;
}
