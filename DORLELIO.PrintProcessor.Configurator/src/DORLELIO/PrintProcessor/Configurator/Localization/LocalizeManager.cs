using DORLELIO.Library.WPF.Localization;
using DORLELIO.Library.WPF.Localization.Attributes;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc;

namespace DORLELIO.PrintProcessor.Configurator.Localization
{
    /// <summary>
    /// Helper class for managing localization resources and accessing translated text.
    /// </summary>
    public class LocalizeManager : LocalizationManager
    {
        #region Variables
        /// <summary>
        /// Stays null until Instance is first read, then holds the one object that every caller of
        /// Instance shares.
        /// </summary>
        private static LocalizeManager _instance; // The instance of the LocalizeManager class.
        #endregion // Variables

        #region Properties
        /// <summary>
        /// Gets the instance of the <see cref="LocalizeManager"/> class.
        /// </summary>
        public static LocalizeManager Instance
        {
            get
            {
                // Created on first read, and later reads return that same object. The constructor
                // is public, so any instance made with new is separate and is never returned here.
                return _instance ?? (_instance = new LocalizeManager());
            }
        }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("DORLELIO.PrintProcessor.Configurator - ", "Navigation")]
        public string Text_General_ApplicationName { get { return GetText("Text_General_ApplicationName"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("General", "Navigation")]
        public string TextNavigationGeneral { get { return GetText("TextNavigationGeneral"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("Logging", "Navigation")]
        public string TextNavigationLogging { get { return GetText("TextNavigationLogging"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("Database", "Navigation")]
        public string TextNavigationDatabase { get { return GetText("TextNavigationDatabase"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("Output", "Navigation")]
        public string TextNavigationOutput { get { return GetText("TextNavigationOutput"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("License", "Navigation")]
        public string TextNavigationLicense { get { return GetText("TextNavigationLicense"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("Network", "Navigation")]
        public string TextNavigationNetwork { get { return GetText("TextNavigationNetwork"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("RFID", "Navigation")]
        public string TextNavigationRfid { get { return GetText("TextNavigationRfid"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("Info", "Navigation")]
        public string Text_Navigation_PaneFooter { get { return GetText("Text_Navigation_PaneFooter"); } }

        /// <see cref="LocalizationManager.GetText(string, string)"/>
        [DefaultTranslation("Menu", "Navigation")]
        public string Text_Navigation_PaneHeader { get { return GetText("Text_Navigation_PaneHeader"); } }
        #endregion // Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizeManager"/> class.
        /// </summary>
        public LocalizeManager() : base(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
                                        LogTrace,
                                        LogInfo,
                                        LogError) { }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Log method for trace logs.
        /// </summary>
        /// <param name="message">The log message.</param>
        /// <param name="exception">The exception.</param>
        private static void LogTrace(string message, System.Exception exception)
        {
            // Handed to the base class as a callback, so trace messages from the translation
            // system end up in the service's Logger at Trace level. The exception is passed on
            // unchanged.
            Logger.Log(LogLevels.Trace, message, exception);
        }

        /// <summary>
        /// Log method for info logs.
        /// </summary>
        /// <param name="message">The log message.</param>
        /// <param name="exception">The exception.</param>
        private static void LogInfo(string message, System.Exception exception)
        {
            // Same routing as LogTrace, but at Info level. Because the method is static, the base
            // constructor can take it before this instance exists.
            Logger.Log(LogLevels.Info, message, exception);
        }

        /// <summary>
        /// Log method for error logs.
        /// </summary>
        /// <param name="message">The log message.</param>
        /// <param name="exception">The exception.</param>
        private static void LogError(string message, System.Exception exception)
        {
            // Translation errors go to the service log at Error level rather than being thrown, so
            // a failing lookup shows up only in the log.
            Logger.Log(LogLevels.Error, message, exception);
        }
        #endregion
    }
}
