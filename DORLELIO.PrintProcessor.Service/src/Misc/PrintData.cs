/*
 * Turns a print job's XML into typed values, with defaults for missing elements. Two values are
 * derived on demand: the template's full path, checked on disk at each access, and the PSData
 * payload encoded as base64 text. The constructor reads everything at once, so malformed XML or a
 * value that cannot be parsed throws there.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.Misc.Helper;
using BasePrinterType = DORLELIO.PrintProcessor.Base.DataTypes.Enums.PrinterType;

namespace DORLELIO.PrintProcessor.Service.Misc
{
    /// <summary>
    /// One print job, read from its XML (PrintData: LabelName, PrinterName, PrinterType, PrintCopies, PSData and the
    /// optional DocumentName, DocumentPath, SaveDocumentsToDiskAsPdf, PrintWithoutPrinter, RawIpSequence, UseRfid, RfidData).
    /// </summary>
    public class PrintData
    {
        /// <summary>
        /// A job parsed from XML alone has no id and counts as created now.
        /// </summary>
        public PrintData(string xml) : this(null, xml, DateTime.Now)
        {
        }

        public PrintData(long? id, string xml, DateTime created)
        {
            Id = id;
            Created = created;
            XElement data = XElement.Parse(xml);
            LabelName = (string)data.Element("LabelName");
            PrinterName = (string)data.Element("PrinterName");
            // A missing value gives 1, and values below 1 are raised to 1: "3" stays 3, while "0"
            // or "-2" give 1. Non-numeric text throws.
            PrintCopies = Math.Max(1, (int?)data.Element("PrintCopies") ?? 1);
            // The name is parsed case-sensitively against the service's own PrinterType enum, with
            // Default when it is absent. It is then converted by numeric value into TFORMer's
            // enum, so the values of the two enums must line up.
            PrinterType = (TECIT.TFORMer.PrinterType)(BasePrinterType)Enum.Parse(typeof(BasePrinterType), (string)data.Element("PrinterType") ?? nameof(BasePrinterType.Default));
            // Only the first child of PSData is kept; without PSData, or without a child in it,
            // this is an empty PSData element.
            PsData = data.Element("PSData")?.Elements().FirstOrDefault() ?? new XElement("PSData");
            // Without DocumentName, the job id is used as text; for a job without an id, the local
            // time as 17 digits down to milliseconds.
            DocumentName = (string)data.Element("DocumentName") ?? (id?.ToString() ?? DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            DocumentPath = (string)data.Element("DocumentPath") ?? "";
            // Left null when the element is absent, so callers can tell an unset flag from an
            // explicit false.
            SaveDocumentsToDiskAsPdf = (bool?)data.Element("SaveDocumentsToDiskAsPdf");
            PrintWithoutPrinter = (bool?)data.Element("PrintWithoutPrinter");
            RawIpSequence = (string)data.Element("RawIpSequence");
            UseRfid = (bool?)data.Element("UseRfid") ?? false;
            // RfidDataAsObject stays null unless an RfidData element exists.
            if (data.Element("RfidData") != null)
                RfidDataAsObject = SerializationHelper.deserialize<RfidData>(data.Element("RfidData"));
        }

        public long? Id { get; }
        public DateTime Created { get; }
        public string LabelName { get; set; }
        public string PrinterName { get; }
        public int PrintCopies { get; }
        public TECIT.TFORMer.PrinterType PrinterType { get; }
        public XElement PsData { get; }
        public string DocumentName { get; }
        public string DocumentPath { get; }
        public bool? SaveDocumentsToDiskAsPdf { get; }
        public bool? PrintWithoutPrinter { get; }
        public string RawIpSequence { get; }
        public bool UseRfid { get; }
        public RfidData RfidDataAsObject { get; set; }

        /// <summary>The template in the template folder, or null if there is none of that name.</summary>
        public string LabelFullName
        {
            get
            {
                if (string.IsNullOrEmpty(LabelName))
                    return null;
                // If LabelName is an absolute path, Path.Combine returns it unchanged, and the
                // template folder is not used.
                string fullName = Path.Combine(Settings.Configuration.PrintProcessorTemplatePath, LabelName);
                return File.Exists(fullName) ? fullName : null;
            }
        }

        /// <summary>The print data (PSData) as TFORMer takes it: "base64:" and the UTF-8 XML.</summary>
        public string PsDataAsBase64Stream => "base64:" + Convert.ToBase64String(Encoding.UTF8.GetBytes(PsData.ToString(SaveOptions.DisableFormatting)));
    }
}
