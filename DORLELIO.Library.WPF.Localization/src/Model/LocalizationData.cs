/*
 * Serializable top-level container listing Applications; the parameterless constructor starts with
 * an empty list so a deserializer or a caller can append entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DORLELIO.Library.WPF.Localization.Model
{
    [Serializable]
    [XmlRoot]
    public class LocalizationData
    {
        [XmlArray, XmlArrayItem]
        public List<Application> Applications { get; set; }

        public LocalizationData()
        {
            Applications = new List<Application>();
        }
    }
}
