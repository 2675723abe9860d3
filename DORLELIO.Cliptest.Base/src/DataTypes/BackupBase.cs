/*
 * Serves as the shared base of the XML backup types, carrying the Version string written as an
 * attribute on the root element.
 */
using System;
using System.Xml.Serialization;

#pragma warning disable CS8618,CS8602
namespace DORLELIO.Cliptest.Base.DataTypes
{
    [XmlRoot(ElementName = "BackupBase")]
    [Serializable]
    public partial class BackupBase
    {
        [XmlAttribute("Version")]
        public string Version { get; set; }

        public BackupBase()
        {
        }
    }
}
