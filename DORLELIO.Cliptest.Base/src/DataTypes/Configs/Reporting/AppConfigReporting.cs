/*
 * Holds the reporting application's settings: a list of data sources written as an XML array, the
 * service URI, window size, position and state, debug flags, a SignalR switch and a language key.
 * Every property is a plain pass-through to a private field, while default values are declared in
 * Setting attributes rather than in field initializers. GetDefaults builds an instance with only
 * ServiceUri set explicitly. DataSourceSetting describes one data source by name, type and content
 * string, and is the element type of the DataSources list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Reporting
{
    /// <summary>
    /// Settings class for the Reporting application.
    /// </summary>
    [Serializable]
    public class AppConfigReporting : AppConfigBase
    {
        // =====================================================================
        // SETTINGS PROPERTIES
        //
        // XmlArray Data Property
        [XmlArray("DataSources")]
        [XmlArrayItem("DataSource")]
        public List<DataSourceSetting> DataSources
        {
            // DataSources has no Setting attribute and nothing in this class initializes its
            // field, so it stays null until it is assigned or filled by XML deserialization;
            // callers that iterate it should expect null.
            get => _dataSources;
            set => _dataSources = value;
        }
        // =====================================================================
        // WCF settings
        [Setting("net.tcp://localhost:50181/Cliptest", false)]
        public string ServiceUri
        {
            // The attribute's default is a net.tcp URI on localhost port 50181, the same port that
            // GetDefaults passes to Helper.GetWcfUri.
            get => _serviceUri;
            set => _serviceUri = value;
        }
        // =====================================================================
        // Window settings
        [Setting(1920.0, false)]
        public double Width
        {
            get => _width;
            set => _width = value;
        }
        [Setting(1080.0, false)]
        public double Height
        {
            get => _height;
            set => _height = value;
        }
        [Setting(0.0, false)]
        public double Left
        {
            get => _left;
            set => _left = value;
        }
        [Setting(0.0, false)]
        public double Top
        {
            get => _top;
            set => _top = value;
        }
        [Setting(WindowState.Maximized, false)]
        public WindowState WindowState
        {
            get => _windowState;
            set => _windowState = value;
        }
        // =====================================================================
        // Debug
        [Setting(false, false)]
        public bool UseDebugMode
        {
            get => _useDebugMode;
            set => _useDebugMode = value;
        }
        /// <summary>
        /// Unlike the neighbouring properties, LogDebug uses the parameterless Setting attribute,
        /// so no default value or second flag is given here.
        /// </summary>
        [Setting]
        public LogDebugSettings LogDebug
        {
            get => _logDebugSettings;
            set => _logDebugSettings = value;
        }
        // =====================================================================
        // SignalR
        [Setting(false, false)]
        public bool SignalRIsEnabled
        {
            // The backing field is named _enabled rather than after the property, so search for
            // that name when tracing this flag.
            get => _enabled;
            set => _enabled = value;
        }
        // =====================================================================
        // Localization
        [Setting]
        public string LanguageKey
        {
            // LanguageKey also uses the bare Setting attribute and declares no default value in
            // this class.
            get => _languageKey;
            set => _languageKey = value;
        }
        // =====================================================================
        // SERVICES
        public AppConfigReporting()
        {
        }

        /// <summary>
        /// Only ServiceUri is assigned here, built by Helper.GetWcfUri from the access URI constant
        /// and port 50181; every other property is left as the parameterless constructor leaves it.
        /// </summary>
        public static AppConfigReporting GetDefaults()
        {
            return new AppConfigReporting
            {
                ServiceUri = Helper.GetWcfUri(Constants.Wcf.Uris.CLIPTEST_ACCESS, 50181),
            };
        }
        // =====================================================================
        // SETTINGS FIELDS
        //
        // Data Sources
        List<DataSourceSetting> _dataSources;

        // WCF settings
        private string _serviceUri;

        // Window dimensions
        private double _width;
        private double _height;
        private double _left;
        private double _top;

        private WindowState _windowState;

        // Debug Flag
        private bool _useDebugMode;
        // Debug settings
        private LogDebugSettings _logDebugSettings;

        // SignalR enabled or not.
        private bool _enabled;

        // Language Key
        private string _languageKey;
        

    }

    /// <summary>
    /// Configuration for a data source.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "DataSourceSetting")]
    public class DataSourceSetting : SettingsBase
    {
        // =====================================================================
        // PROPERTIES

        // Name of the data source.
        [XmlElement("Name")]
        [Setting]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        // Data Source type
        [XmlElement("Type")]
        [Setting]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        // Connection Parameter
        [XmlElement("Content")]
        [Setting]
        public string Content
        {
            // The XML element is named Content, but the value is stored in the _payload field.
            get { return _payload; }
            set { _payload = value; }
        }
        // =====================================================================
        // SERVICES
        public DataSourceSetting()
        {
        }

        /// <summary>
        /// Produces a data source named "Clips" of type "Database" whose Content is an empty string
        /// rather than null, so callers get a string even before a connection parameter is
        /// configured.
        /// </summary>
        public static DataSourceSetting GetDefaults()
        {
            return new DataSourceSetting
            {
                Name = "Clips",
                Type = "Database",
                Content = string.Empty,
            };
        }
        // =====================================================================
        // FIELDS

        // Name of the data source.
        private string _name;

        // Data Source type
        private string _type;

        // Connection Payload
        private string _payload;

    }
}
