/*
 * Holds the application's settings as an XML-serializable object whose root element is
 * ApplicationSettings, and maps each property to a child element of the same name. The settings
 * cover the database connection, debug mode, license values, the log path and printing and
 * document-saving options. The class is plain data and holds no logic.
 */
using System.Xml;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing {
    [XmlRoot(ElementName = "ApplicationSettings")]
    public class ApplicationSettings {

        #region database

        /// <summary>
        /// When XmlSerializer reads a file that lacks an element, the property keeps its default:
        /// null for strings, 0 for ints and false for bools.
        /// </summary>
        [XmlElement("DB_ConnectionString")]
        public string DB_ConnectionString { get; set; }

        [XmlElement("DB_ReconnectCycle")]
        public int DB_ReconnectCycle { get; set; }

        [XmlElement("DB_SkipPrintJobsOlderThanXMin")]
        public int DB_SkipPrintJobsOlderThanXMin { get; set; }

        #endregion

        #region debugging

        [XmlElement("DebugMode")]
        public bool DebugMode { get; set; }

        #endregion

        #region License

        [XmlElement("LIC_ActivationKey")]
        public string LIC_ActivationKey { get; set; }

        [XmlElement("LIC_ID")]
        public string LIC_ID { get; set; }

        [XmlElement("LIC_InstallID")]
        public string LIC_InstallID { get; set; }
        #endregion

        #region logging

        [XmlElement("LogPath")]
        public string LogPath { get; set; }

        #endregion

        #region Printing

        [XmlElement("PrintProcessorName")]
        public string PrintProcessorName { get; set; }


        /// <summary>
        /// This flag and SaveDocumentsToDisk are independent here, so both can be true at once.
        /// </summary>
        [XmlElement("SaveDocumentsToDatabase")]
        public bool SaveDocumentsToDatabase { get; set; }

        [XmlElement("SaveDocumentsToDisk")]
        public bool SaveDocumentsToDisk { get; set; }

        [XmlElement("SaveDocumentsToDiskPath")]
        public string SaveDocumentsToDiskPath { get; set; }

        [XmlElement("WithoutPrinter")]
        public bool WithoutPrinter { get; set; }

        [XmlElement("StandaloneMode")]
        public bool StandaloneMode { get; set; }


        #endregion

    }
}
