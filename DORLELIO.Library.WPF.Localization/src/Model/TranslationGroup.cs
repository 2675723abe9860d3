/*
 * A named set of translations within a Language, serialized with Key as an attribute and
 * Translations as a nested array. Application.Initialize flattens groups into its lookup table, so
 * grouping only organizes the serialized data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DORLELIO.Library.WPF.Localization.Model
{
    [Serializable]
    [XmlRoot]
    public class TranslationGroup
    {
        public const string DefaultGroupKey = "TRANSLATIONS";

        [XmlAttribute]
        public string Key { get; set; }

        [XmlArray, XmlArrayItem]
        public List<Translation> Translations { get; set; }

        public TranslationGroup()
        {
            Translations = new List<Translation>();
        }

        public TranslationGroup(string key) : this()
        {
            Key = key;
        }
    }
}
