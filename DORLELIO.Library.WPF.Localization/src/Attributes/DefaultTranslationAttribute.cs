/*
 * Marks a property with the text to show when no translation exists for it. LocalizationManager
 * reads DefaultValue by reflection, both to seed an Application's lookup table and as the fallback
 * for GetText. The group key and description are stored alongside the default value.
 */
using System;

namespace DORLELIO.Library.WPF.Localization.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultTranslationAttribute : Attribute
    {
        public string DefaultValue { get; private set; }

        public string Description { get; private set; }

        public string TranslationGroupKey { get; private set; }

        public DefaultTranslationAttribute(string defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public DefaultTranslationAttribute(string defaultValue, string translationGroupKey) : this(defaultValue)
        {
            TranslationGroupKey = translationGroupKey;
        }

        public DefaultTranslationAttribute(string defaultValue, string translationGroupKey, string description) : this(defaultValue, translationGroupKey)
        {
            Description = description;
        }
    }
}
