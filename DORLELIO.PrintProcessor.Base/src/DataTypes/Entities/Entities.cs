/*
 * Defines the data shapes the print processor exchanges as XML: name and line lists, report
 * content entries, application settings and chart file records. XmlSerializer writes each List
 * marked XmlElement as repeated elements with no wrapper, so PrinterNames holding A and B becomes
 * <Printers><Name>A</Name><Name>B</Name></Printers>. Lists start empty rather than null, so
 * callers can add to them at once, and an empty list writes no child elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Entities
{
    [Serializable]
    [XmlRoot(ElementName = "Printers")]
    public class PrinterNames
    {
        [XmlElement("Name")]
        public List<string> Name { get; set; } = new List<string>();
    }

    [Serializable]
    [XmlRoot(ElementName = "LabelNames")]
    public class LabelNames
    {
        [XmlElement("Name")]
        public List<string> Name { get; set; } = new List<string>();
    }

    [Serializable]
    [XmlRoot(ElementName = "LogFile")]
    public class LogFile
    {
        [XmlElement("Line")]
        public List<string> Line { get; set; } = new List<string>();
    }

    /// <summary>Where ChartGenerator saved a chart's image, and the bookmark it belongs to.</summary>
    public class ChartNames
    {
        public string ChartName { get; set; }

        public string Bookmark { get; set; }

        public string ImageName { get; set; }
    }

    /// <summary>Report data of a print job, stored in the database (COM_PRT.PrintJob_AddData).</summary>
    [Serializable]
    [XmlRoot(ElementName = "ReportContent")]
    public class ReportContent
    {
        [XmlElement("Entry")]
        public List<ReportContentEntity> Content { get; set; } = new List<ReportContentEntity>();
    }

    [Serializable]
    public class ReportContentEntity
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild entries; it leaves every
        /// property null.
        /// </summary>
        public ReportContentEntity()
        {
        }

        /// <summary>
        /// A null or empty name falls back to the file's name without its extension: file
        /// C:\Jobs\Label1.txt with name "" gives Name Label1. A null file leaves FullFileName null
        /// and keeps the given name.
        /// </summary>
        public ReportContentEntity(FileInfo file, string name, string value)
        {
            FullFileName = file?.FullName;
            Name = string.IsNullOrEmpty(name) && file != null ? Path.GetFileNameWithoutExtension(file.Name) : name;
            Value = value;
        }

        /// <summary>
        /// Held only in memory; it is not written to the XML.
        /// </summary>
        [XmlIgnore]
        public string FullFileName { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Name and Value serialize as &lt;Entry Name="Label1"&gt;value&lt;/Entry&gt;.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>Settings as the WCF action GetApplicationSettings returns them (passwords masked there).</summary>
    [Serializable]
    [XmlRoot(ElementName = "ApplicationSettings")]
    public class ApplicationSettings
    {
        /// <summary>
        /// Properties without attributes become child elements named after them.
        /// </summary>
        public string DbConnectionString { get; set; }
        public int PrintJobSkipOlderThanXMin { get; set; }
        public int PrintJobCancelAfterXSeconds { get; set; }
        public string PrintProcessorName { get; set; }
        public LogLevels NLogLogPriority { get; set; }
        public string NLogLogPath { get; set; }
        public bool SaveDocumentsToDatabase { get; set; }
        public bool SaveDocumentsToDiskAsPdf { get; set; }
        public string SaveDocumentsToDiskPath { get; set; }
        public bool PrintProcessorPrintWithoutPrinter { get; set; }
        public bool PrintProcessorStandaloneMode { get; set; }
        public int PrintProcessorPollCycleInSec { get; set; }
        public bool SaveDocumentsToDiskAsHtml { get; set; }
        public bool SaveDocumentsToDiskAsJpg { get; set; }
        public bool SaveDocumentsToDiskAsTxt { get; set; }
        public bool PrintProcessorIndividualTempPathActive { get; set; }
        public string PrintProcessorIndividualTempPath { get; set; }
        public bool PrintProcessorIndividualTemplatePathActive { get; set; }
        public string PrintProcessorIndividualTemplatePath { get; set; }
        public string LicenseData { get; set; }
        public string CertificatePath { get; set; }
        public string CertificatePassword { get; set; }
        public bool WebInterfaceHttp { get; set; }
        public bool WebInterfaceHttps { get; set; }
        public int WebInterfaceHttpPort { get; set; }
        public int WebInterfaceHttpsPort { get; set; }
        public bool WcfHost { get; set; }
        public int WcfHostPort { get; set; }
        public int WcfMexPort { get; set; }
        public bool WcfMexUse { get; set; }
        public int RawIpPort { get; set; }
        public bool DebugMode { get; set; }
    }
}
