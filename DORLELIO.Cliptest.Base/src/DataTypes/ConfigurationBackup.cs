/*
 * Serializes client settings, view configurations, images and matrix layouts into one XML document
 * rooted at ConfigurationBackup, with each list inside its own wrapper element. Both constructors
 * start with empty lists, so callers can add entries directly and the lists stay non-null after
 * deserializing XML that lacks one of the elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#pragma warning disable CS8618,CS8602
namespace DORLELIO.Cliptest.Base.DataTypes
{
    [XmlRoot(ElementName = "ConfigurationBackup")]
    [Serializable]
    public class ConfigurationBackup : BackupBase
    {
        [XmlArray("ClientSettings")]
        [XmlArrayItem("ClientSetting")]
        public List<ClientSetting> ClientSettings { get; set; }

        [XmlArray("ViewConfigurations")]
        [XmlArrayItem("ViewConfiguration")]
        public List<ViewConfiguration> ViewConfigurations { get; set; }

        [XmlArray("Images")]
        [XmlArrayItem("Image")]
        public List<Image> Images { get; set; }

        [XmlArray("MatrixLayouts")]
        [XmlArrayItem("MatrixLayout")]
        public List<MatrixLayout> MatrixLayouts { get; set; }

        public ConfigurationBackup()
        {
            ClientSettings = new List<ClientSetting>();
            ViewConfigurations = new List<ViewConfiguration>();
            Images = new List<Image>();
            MatrixLayouts = new List<MatrixLayout>();
        }

        /// <summary>
        /// Runs the parameterless constructor first so the lists exist, then sets the inherited
        /// Version.
        /// </summary>
        public ConfigurationBackup(string version) : this()
        {
            Version = version;
        }
    }
}
