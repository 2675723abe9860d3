/*
 * Holds the reporting program's settings as a serializable object built on SettingsBase. Each
 * public property wraps a private field and carries a SettingAttribute whose first argument
 * matches the value GetDefaults assigns. The constructor gives the connection string table a
 * non-null empty list, and the XML attributes fix the element names used when that list is
 * serialized.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.ClipReporting
{
    [Serializable()]
    public class Settings : SettingsBase
    {
        /// <summary>
        /// Backing fields for the properties below; nothing else in the class reads or writes them
        /// directly.
        /// </summary>
        private string _generalErrorlogPath;
        private bool _General_UpgradeSettings;
        private string _ProductionServerDBConnectionString;
        private int _General_LanguageCodePage;
        private string _ProductionServerConnectionString;
        private List<string> _ProductionServerConnectionStringTable;
        [SettingAttribute("C:\\Temp", false)]
        public string generalErrorlogPath
        {
            get
            {
                return _generalErrorlogPath;
            }
            set
            {
                _generalErrorlogPath = value;
            }
        }

        [SettingAttribute(false, false)]
        public bool General_UpgradeSettings 
        {
            get
            {
                return _General_UpgradeSettings;
            }
            set
            {
                _General_UpgradeSettings = value;
            }
        }

        [SettingAttribute("", true)]
        public string ProductionServerDBConnectionString 
        {
            get
            {
                return _ProductionServerDBConnectionString;
            }
            set
            {
                _ProductionServerDBConnectionString = value;
            }
        }

        /// <summary>
        /// 1033 equals UsableLanguages.Languages.English_USA, so the default code page is one of
        /// the values in UsableLanguages.LanguageList.
        /// </summary>
        [SettingAttribute(1033, false)]
        public int General_LanguageCodePage 
        {
            get
            {
                return _General_LanguageCodePage;
            }
            set
            {
                _General_LanguageCodePage = value;
            }
        }

        [SettingAttribute("", true)]
        public string ProductionServerConnectionString 
        {
            get
            {
                return _ProductionServerConnectionString;
            }
            set
            {
                _ProductionServerConnectionString = value;
            }
        }

        /// <summary>
        /// Serialized as one ProductionServerConnectionStringTable element holding a
        /// ProductionServerConnectionStringTableEntry element per string, in list order.
        /// </summary>
        [SettingAttribute()]
        [XmlArray("ProductionServerConnectionStringTable"),XmlArrayItem("ProductionServerConnectionStringTableEntry")]
        public List<string> ProductionServerConnectionStringTable 
        {
            get
            {
                return _ProductionServerConnectionStringTable;
            }
            set
            {
                _ProductionServerConnectionStringTable = value;
            }
        }

        /// <summary>
        /// Creating the list here means a freshly constructed instance, including one made by a
        /// deserializer, starts with an empty table rather than null; the setter can still replace
        /// it with null.
        /// </summary>
        public Settings():base()
        {
            ProductionServerConnectionStringTable = new List<string>();
        }

        /// <summary>
        /// Returns a new instance whose properties match their SettingAttribute defaults, so a
        /// default changed in one place must be changed in the other to keep them in step.
        /// </summary>
        public static Settings GetDefaults()
        {
            var tmpInstance = new Settings();
            tmpInstance.generalErrorlogPath = "C:\\Temp";
            tmpInstance.General_UpgradeSettings = false;
            tmpInstance.ProductionServerDBConnectionString = "";
            tmpInstance.ProductionServerConnectionString = "";
            tmpInstance.General_LanguageCodePage = 1033;
            // Replaces the empty list the constructor already created with another empty one, so
            // the result holds an empty table either way.
            tmpInstance.ProductionServerConnectionStringTable = new List<string>();
            return tmpInstance;
    }
    }
}
