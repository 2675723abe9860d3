/*
 * One translated text: Key and Description serialize as XML attributes and Value as the element's
 * text. The parameterless constructor starts Value as an empty string rather than null.
 */
using System;
using System.Xml.Serialization;

namespace DORLELIO.Library.WPF.Localization.Model
{
    [Serializable]
    [XmlRoot]
    public class Translation
    {
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlText]
        public string Value { get; set; }

        public Translation()
        {
            Value = string.Empty;
        }

        public Translation(string key, string description, string value)
        {
            Key = key;
            Description = description;
            Value = value;
        }
    }
}
