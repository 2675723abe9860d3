/*
 * A serializable language with its translation groups, counted as the default when its Key equals
 * the name of the fixed "en" culture. CompareTo compares Keys, and LocalizationManager uses it to
 * detect an unchanged language. AddTranslation files each entry into a group by key and creates
 * the group on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace DORLELIO.Library.WPF.Localization.Model
{
    [Serializable]
    [XmlRoot]
    public class Language : IComparable<Language>
    {
        public static readonly CultureInfo DefaultCultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag("en");

        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string DisplayName { get; set; }

        [XmlArray, XmlArrayItem]
        public List<TranslationGroup> TranslationGroups { get; set; }

        /// <summary>
        /// Case-sensitive ordinal match, so "en" is the default but "EN" or "en-US" are not.
        /// </summary>
        public bool IsDefault => string.Equals(Key, DefaultCultureInfo.Name);

        public Language()
        {
            TranslationGroups = new List<TranslationGroup>();
        }

        public Language(string key) : this()
        {
            Key = key;
        }

        public Language(string key, string displayName) : this(key)
        {
            DisplayName = displayName;
        }

        /// <summary>
        /// Returns 0 when both Keys are equal under invariant-culture comparison. It compares
        /// other.Key with this Key, so sorting with it puts keys in descending order; a null other
        /// yields -1.
        /// </summary>
        public int CompareTo(Language other)
        {
            if (other == null)
            {
                return -1;
            }

            return string.Compare(other.Key, Key, StringComparison.InvariantCulture);
        }

        public static Language GetDefault()
        {
            return new Language(DefaultCultureInfo.Name, DefaultCultureInfo.EnglishName);
        }

        public void AddTranslation(Translation translation, string groupKey)
        {
            // Null, empty or whitespace-only group keys go to the "TRANSLATIONS" group, the same
            // text as TranslationGroup.DefaultGroupKey.
            if (string.IsNullOrEmpty(groupKey) || string.IsNullOrEmpty(groupKey.Trim()))
            {
                groupKey = "TRANSLATIONS";
            }

            // Group keys are matched case-sensitively.
            var group = TranslationGroups.FirstOrDefault(grp => grp.Key.Equals(groupKey));
            if (group == null)
            {
                group = new TranslationGroup(groupKey);
                TranslationGroups.Add(group);
            }

            group.Translations.Add(translation);
        }
    }
}
