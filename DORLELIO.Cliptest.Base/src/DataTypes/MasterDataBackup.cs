/*
 * Wraps a single MasterData object in an XML document rooted at MasterDataBackup; unlike the
 * list-based backups, MasterData stays null until it is assigned.
 */
using System;
using System.Xml.Serialization;

#pragma warning disable CS8618,CS8602
namespace DORLELIO.Cliptest.Base.DataTypes
{
    [XmlRoot(ElementName = "MasterDataBackup")]
    [Serializable]
    public class MasterDataBackup : BackupBase
    {
        [XmlElement("MasterData")]
        public MasterData MasterData { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when
        /// reading.
        /// </summary>
        public MasterDataBackup()
        {
        }

        public MasterDataBackup(string version) : base(version)
        {
        }
    }
}
