/*
 * Runtime entry for one translation key: the default text plus a translation per Language, keyed
 * by Language instance because Language does not override equality.
 */
using System.Collections.Generic;

namespace DORLELIO.Library.WPF.Localization.Model
{
    public class Element
    {
        public string DefaultValue { get; private set; }

        public Dictionary<Language, Translation> Translations { get; private set; }

        public Element(string defaultValue)
        {
            Translations = new Dictionary<Language, Translation>();
            DefaultValue = defaultValue;
        }
    }
}
