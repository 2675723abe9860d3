/*
 * Holds receiver clip settings that map to a ReceiverClip XML element, plus a factory for default
 * values.
 */
using System;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    [Serializable]
    [XmlRoot(ElementName = "ReceiverClip")]
    public class ReceiverClip
    {
        #region Konfigurationsparameter

        [XmlElement("ClipIdPrefix")]
        public string ClipIdPrefix { get; set; }

        [XmlElement("TimeOut")]
        public int TimeOut { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances when reading
        /// XML.
        /// </summary>
        public ReceiverClip()
        {
        }

        public static ReceiverClip GetDefaults()
        {
            // Defaults are a timeout of 10 and an empty prefix rather than null.
            return new ReceiverClip() { TimeOut = 10 , ClipIdPrefix = string.Empty};
        }

        #endregion
    }
}
