/*
 * Holds one application's localization data as deserialized from XML, with its Languages, plus a
 * lookup table built from them at runtime. Defaults are added per key by AddDefaultValue.
 * Initialize then picks the current language, moves every non-default language's translations into
 * the matching Element, and clears the groups. GetText resolves a key against the current
 * language, falling back to the default value and then to the key itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DORLELIO.Library.WPF.Localization.Model
{
    [Serializable]
    [XmlRoot]
    public class Application
    {
        private Language _defaultLanguage;

        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string DisplayName { get; set; }

        [XmlArray, XmlArrayItem]
        public List<Language> Languages { get; set; }

        /// <summary>
        /// Keyed by property name; only keys present here can receive translations during
        /// Initialize.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, Element> TranslationData { get; private set; }

        /// <summary>
        /// Not serialized; while null, GetText returns default values.
        /// </summary>
        [XmlIgnore]
        internal Language CurrentLanguage { get; set; }

        public Application()
        {
            Languages = new List<Language>();
            TranslationData = new Dictionary<string, Element>();
        }

        public Application(string key) : this()
        {
            Key = key;
        }

        public Application(Language defaultLanguage) : this()
        {
            _defaultLanguage = defaultLanguage;
        }

        internal void AddDefaultValue(string key, string defaultValue)
        {
            // Throws on a duplicate key, as Dictionary.Add does.
            TranslationData.Add(key, new Element(defaultValue));
        }

        internal string GetText(string key)
        {
            // Example: with current language "de" and key "Title" holding default "Main window"
            // and a German entry "Hauptfenster", this returns "Hauptfenster". Without a German
            // entry it returns "Main window", and for an unknown key it returns "Title".
            // Translations are keyed by Language instance, so CurrentLanguage must be the same
            // object taken from Languages.
            if (TranslationData.TryGetValue(key, out var element))
            {
                if (CurrentLanguage == null)
                {
                    return element.DefaultValue;
                }

                return element.Translations.TryGetValue(CurrentLanguage, out var translation) ? translation.Value : element.DefaultValue;
            }
            return key;
        }

        internal void Initialize()
        {
            // The language whose Key equals the default culture's name becomes current; null if
            // there is none.
            CurrentLanguage = Languages.FirstOrDefault(lang => lang.IsDefault);
            foreach (var language in Languages)
            {
                // The default language adds no translations; its text comes from the attribute
                // defaults.
                if (!language.IsDefault)
                {
                    foreach (var group in language.TranslationGroups)
                    {
                        foreach (var translation in group.Translations)
                        {
                            // Translations whose key has no seeded default are dropped.
                            if (TranslationData.TryGetValue(translation.Key, out var element))
                            {
                                // A second translation for the same key in one language, even in
                                // another group, is reported and the first one is kept.
                                if (element.Translations.ContainsKey(language))
                                {
                                    var ex = new System.ArgumentException("Duplicated translation key [" + translation.Key + "] in language [" + language.Key + "]");
                                    LocalizationManager.ErrorAction?.Invoke(ex.Message, ex);
                                }
                                else
                                {
                                    element.Translations.Add(language, translation);
                                }
                            }
                        }
                    }
                    // Groups are emptied once merged, so a second Initialize adds nothing; the
                    // data then lives only in TranslationData.
                    language.TranslationGroups.Clear();
                }
            }
        }
    }
}
