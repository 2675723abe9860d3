/*
 * Wraps one TFORMer Job and configures it from XML fragments, then renders it to a printer, to
 * PDF, HTML or JPG files, or to an in-memory PDF. Callers set up the job through the Set and
 * GenerateCharts methods, each of which logs and returns an ErrorCode. GenerateCharts has to run
 * before SetPrintData for chart images to appear, because SetPrintData reads the chart list that
 * GenerateCharts fills. Each output method licenses the library before rendering, and the save
 * methods switch PrinterType to their format and set it back to Label. Dispose releases both the
 * job and the chart generator.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc;
using System.IO;
using System.Data.Linq;
using TECIT.TFORMer;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;

namespace DORLELIO.PrintProcessor.Service
{
    /// <summary>
    /// Class providing utilities for a single print job
    /// </summary>
    public class PrintJob : IDisposable
    {
        /// <summary>
        /// Private member TFROMER job
        /// </summary>
        private TECIT.TFORMer.Job _TFormerPrintJob;
        
        /// <summary>
        /// Chart generator
        /// </summary>
        private ChartGenerator _chartGenerator;

        /// <summary>
        /// Dispose
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Public property TFORMER print job
        /// </summary>
        public TECIT.TFORMer.Job TFormerPrintJob { get { return _TFormerPrintJob; } }
        
        /// <summary>
        /// Chart names
        /// </summary>
        private List<ChartNames> _chartNames = new List<ChartNames>();

        /// <summary>
        /// Constructor
        /// </summary>
        public PrintJob()
        {
            // Each instance owns its own job and chart generator; Dispose releases both.
            _TFormerPrintJob = new TECIT.TFORMer.Job();          
            _chartGenerator = new ChartGenerator();
        }

        /// <summary>
        /// Replace all bookmarks with chart links
        /// </summary>
        /// <param name="psData">print server xml data</param>
        private void ReplcaeBookmarksWithChartlinks(XElement psData)
        {
            // Every V element whose Name attribute matches a chart bookmark gets its text replaced
            // by the absolute path of that chart's image in the temp folder under the application
            // base directory. For example, Name="Sales" with a chart whose ImageName is
            // "sales.png" becomes <base>\<temp folder>\sales.png. Elements without a Name, or with
            // no matching chart, are left alone. FirstOrDefault picks the first chart when several
            // share a bookmark. The caller's XElement is changed in place.
            foreach (var value in psData.Descendants("V"))
            {
                if(value.Attribute("Name")!=null)
                {
                    var chart = _chartNames.Where(row => row.Bookmark == value.Attribute("Name").Value).FirstOrDefault();
                    if(chart!=null)
                        value.Value = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Folders._TEMPFOLDERNAME, chart.ImageName);
                }
            }
        }

        /// <summary>
        /// With data, chart bookmarks are rewritten, then the XML is serialized, UTF-8 encoded and
        /// base64 wrapped into a JobDataXml. Without data, one empty record is used so the template
        /// still prints once. Only an exception during the conversion gives an error result.
        /// </summary>
        public ErrorCode SetPrintData(XElement psData)
        {
            if (psData != null)
            {
                //replace all bookmarks that need to be a chart with links to this charts
                if (_chartNames.Count > 0)
                {
                    // Skipped when GenerateCharts has not produced any charts, so plain label data
                    // passes through unchanged.
                    ReplcaeBookmarksWithChartlinks(psData);
                }

                //set the right encoding
                UTF8Encoding encoding = new UTF8Encoding();
                try
                {
                    //need to convert to string first to get all tags
                    string s = psData.ToString(SaveOptions.DisableFormatting);

                    //convert to bytes
                    var d = encoding.GetBytes(s);
                    
                    //create tformer compatible xml string
                    string xml = "base64:" + Convert.ToBase64String(d);

                    JobDataXml JobDataXml = new JobDataXml(xml);
                    JobDataXml.ReuseValues = true;

                    // Replaces any job data set by an earlier call.
                    _TFormerPrintJob.JobData = JobDataXml;
                    Logger.Log(LogLevels.logINFORMATION, "Set print data correctly");
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.logERROR, "Couldn't set print data.", ex);
                    return ErrorCode.CouldntSetPrintData;
                }
            }
            else
            {
                // A single record with no fields makes the template render once with its static
                // content.
                JobDataRecordSet JobData = new JobDataRecordSet();
                Record Record = new TECIT.TFORMer.Record();
                JobData.Records.Add(Record);

                _TFormerPrintJob.JobData = JobData;
                Logger.Log(LogLevels.logDEBUG, "No label data set -> print without data.");
            }

            return ErrorCode.NoError;
        }

        /// <summary>
        /// Generates all charts from the charts xml element
        /// </summary>
        public ErrorCode GenerateCharts(XElement charts)
        {
            //generate all charts
            if (charts != null)
            {
                // A null element leaves the chart list from any earlier call as it was; otherwise
                // the new list replaces it completely. The method returns NoError in both cases.
                _chartGenerator.XML = charts;
                _chartNames = _chartGenerator.Generate();
            }
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Set Labelpath
        /// </summary>
        public ErrorCode SetLabelPath(XElement labelName)
        {
            // The file path is built as <base>\<template folder>\<element text>, so "Shipping.tff"
            // resolves inside the template folder. A file that does not exist gives
            // LabelNameDoesNotExist. A null element keeps any RepositoryName set earlier and fails
            // only if none was ever set.
            Logger.Log(LogLevels.logINFORMATION, "LabelName for setting template: {0}", labelName);

            if (labelName != null)
            {
                _TFormerPrintJob.RepositoryName = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Folders._TEMPLATEFOLDERNAME), labelName.Value);

                //check if filename exists
                if (!File.Exists(_TFormerPrintJob.RepositoryName))
                {
                    Logger.Log(LogLevels.logERROR, string.Format("Couldn't print, because label name ({0}) does not exist.", _TFormerPrintJob.RepositoryName));
                    return ErrorCode.LabelNameDoesNotExist;
                }
                else
                    Logger.Log(LogLevels.logINFORMATION, "Set label path correctly");
            }

            // Reached with a null RepositoryName only when the element was null and no earlier
            // call set a path.
            if(_TFormerPrintJob.RepositoryName == null)
            {
                Logger.Log(LogLevels.logERROR, string.Format("Couldn't print without a label name. Name {0}", _TFormerPrintJob.RepositoryName));
                return ErrorCode.LabelNameDoesNotExist;
            }
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Set Printcopies
        /// </summary>
        public ErrorCode SetPrintCopies(XElement printCopies)
        {
            if (printCopies != null)
            {
                try
                {
                    // Convert.ToInt32 throws on empty, non-numeric or out-of-range text; the catch
                    // below turns that into CouldntSetPrintData. A value of 0 or less leaves
                    // NumberOfCopies unchanged and returns QuantityOfPrintCopyNotSet.
                    Int32 printCopy = Convert.ToInt32(printCopies.Value);
                    if (printCopy < 1)
                    {
                        Logger.Log(LogLevels.logDEBUG, "No quantity of print copies set.");
                        return ErrorCode.QuantityOfPrintCopyNotSet;
                    }
                    else
                    {
                        _TFormerPrintJob.NumberOfCopies = printCopy;
                        Logger.Log(LogLevels.logINFORMATION, string.Format("Set print copies correctly. {0}", printCopy.ToString()));
                    }                  
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.logERROR, "Couldn't set print copies", ex);
                    return ErrorCode.CouldntSetPrintData;
                }
            }
            else
            {
                Logger.Log(LogLevels.logERROR, "Not able to interpret print copies.");
                return ErrorCode.CouldntSetPrintData;
            }
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Set Printer name
        /// </summary>
        public ErrorCode SetPrinterName(XElement printerName)
        {
            if (printerName != null)
            {
                // A null element returns CouldntSetPrintData and leaves any earlier PrinterName in
                // place.
                _TFormerPrintJob.PrinterName = printerName.Value;
                Logger.Log(LogLevels.logINFORMATION, string.Format("Set printer name correctly. {0}", _TFormerPrintJob.PrinterName));
            }
            else
            {
                Logger.Log(LogLevels.logERROR, "No printer name set -> print to default printer.");
                return ErrorCode.CouldntSetPrintData;
            }
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Set Printer type
        /// </summary>
        public ErrorCode SetPrinterType(XElement printerType)
        {            
            try
            {
                if (printerType != null)
                {
                    // Enum.Parse is case-sensitive and accepts member names or numeric text.
                    // Unknown names throw and end in CouldntSetPrintData, while numeric text
                    // parses even when no member has that value.
                    _TFormerPrintJob.PrinterType = (TECIT.TFORMer.PrinterType)Enum.Parse(typeof(TECIT.TFORMer.PrinterType), printerType.Value.ToString());
                    Logger.Log(LogLevels.logINFORMATION, string.Format("Set printer type correctly. {0}", _TFormerPrintJob.PrinterType.ToString()));
                }
                else
                {
                    // Label is the default type, and the save methods also restore it after a
                    // successful render.
                    _TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.Label;
                    Logger.Log(LogLevels.logINFORMATION, string.Format("No printer type set -> print as standard label."));
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.logERROR, "Couldn't set printertype", e);
                return ErrorCode.CouldntSetPrintData;
            }
            return ErrorCode.NoError;
        }

        /// <summary>
        /// Send the print job to the printer
        /// </summary>
        public Boolean Print()
        {
            try
            {
                // The license is registered right before every render, both here and in each save
                // method.
                TECIT.TFORMer.TFORMer.License(
                    TFormerLicense.LICENSENAME,
                    LicenseKind.Commercial,
                    TFormerLicense.LICENSENUMBER,
                    TFormerLicense.LICENSEKEY);

                // Print uses the printer name, type, copies, template and data set by the earlier
                // calls. A failure is logged, and false is returned.
                TFormerPrintJob.Print();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.logERROR, "Could print document", ex);
                return false;
            }			
            
            return true;
        }
        /// <summary>
        /// Send the print job to pdf
        /// </summary>
        public Boolean SaveDocumentToDisk(Int64? printJobID, string documentName)
        {
            // The switch to PDF happens before the try; the reset to Label below runs only after a
            // successful render.
            TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.PDF;
            try
            {
                TECIT.TFORMer.TFORMer.License(
                    TFormerLicense.LICENSENAME,
                    LicenseKind.Commercial,
                    TFormerLicense.LICENSENUMBER,
                    TFormerLicense.LICENSEKEY);

                // The output file is the SaveDocumentsToDiskPath setting plus the name from
                // GetDocumentName plus ".pdf". For example, job ID 42 with no document name gives
                // <setting>\42.pdf.
                TFormerPrintJob.OutputName = System.IO.Path.Combine(DORLELIO.PrintProcessor.Service.Properties.Settings.Default.SaveDocumentsToDiskPath, GetDocumentName(printJobID, documentName) + ".pdf");
                TFormerPrintJob.Print();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.logERROR, "Could not save printed pdf document to disk", ex);
                return false;
            }

            TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.Label;

            return true;
        }

        /// <summary>
        /// A non-empty documentName wins. Without one, the job ID's digits are used, and without an
        /// ID the local time as yyyyMMddHHmmssfff, a 17-digit stamp down to milliseconds. Two
        /// unnamed, ID-less saves in the same millisecond get the same name.
        /// </summary>
        private string GetDocumentName(long? printJobID, string documentName)
        {
            string filename = string.Empty;
            if (!String.IsNullOrEmpty(documentName))
            {
                filename = documentName;

            }
            else
            {
                // ToString on a Nullable with a value gives the plain number, for example "42".
                filename = printJobID.HasValue ? printJobID.ToString() : DateTime.Now.ToString("yyyyMMddHHmmssfff");
            }
            return filename;
        }

         /// <summary>
        /// Send the print job to html
        /// </summary>
        public Boolean SaveHTMLDocumentToDisk(Int64? printJobID, string documentName)
        {
            // Same flow as the PDF save, but HTML output is written to a file with the .html
            // extension.
            TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.HTML;
            try
            {
                TECIT.TFORMer.TFORMer.License(
                    TFormerLicense.LICENSENAME,
                    LicenseKind.Commercial,
                    TFormerLicense.LICENSENUMBER,
                    TFormerLicense.LICENSEKEY);

                TFormerPrintJob.OutputName = System.IO.Path.Combine(DORLELIO.PrintProcessor.Service.Properties.Settings.Default.SaveDocumentsToDiskPath, GetDocumentName(printJobID, documentName) + ".html");
                TFormerPrintJob.Print();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.logERROR, "Could not save printed html document to disk", ex);
                return false;
            }

            TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.Label;

            return true;
        }

         /// <summary>
        /// Send the print job to jpg
        /// </summary>
        public Boolean SaveJPGDocumentToDisk(Int64? printJobID, string documentName)
        {
            // Same flow as the PDF save, but JPG output is written to a file with the .jpg
            // extension.
            TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.Image_JPG;
            try
            {
                TECIT.TFORMer.TFORMer.License(
                    TFormerLicense.LICENSENAME,
                    LicenseKind.Commercial,
                    TFormerLicense.LICENSENUMBER,
                    TFormerLicense.LICENSEKEY);

                TFormerPrintJob.OutputName = System.IO.Path.Combine(DORLELIO.PrintProcessor.Service.Properties.Settings.Default.SaveDocumentsToDiskPath, GetDocumentName(printJobID, documentName) + ".jpg");
                TFormerPrintJob.Print();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.logERROR, "Could not save printed jpg document to disk", ex);
                return false;
            }

            TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.Label;

            return true;
        }

        /// <summary>
        /// Renders the job as PDF into memory and returns the bytes as a LINQ to SQL Binary, ready
        /// for a binary column. It returns null when rendering fails.
        /// </summary>
        public Binary GetPDFMemonryStream(Int64? printJobID)
        {
            TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.PDF;
            try
            {
                using (MemoryStream stream = new System.IO.MemoryStream())
                {
                    TECIT.TFORMer.TFORMer.License(
                        TFormerLicense.LICENSENAME,
                        LicenseKind.Commercial,
                        TFormerLicense.LICENSENUMBER,
                        TFormerLicense.LICENSEKEY);
                    TFormerPrintJob.PrintToStream(stream);

                    // ToArray copies the bytes out before the using block disposes the stream.
                    Binary pdfContent = new Binary(stream.ToArray());
                    return pdfContent;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.logERROR, "Could not save printed jpg document to disk", ex);
                return null;
            }
            finally
            {
                // Unlike the file save methods, finally puts the type back to Label on both
                // success and failure.
                TFormerPrintJob.PrinterType = TECIT.TFORMer.PrinterType.Label;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose the print job
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of unmanaged resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless. The owned objects are released only
            // when disposing is true, that is, through Dispose() and not a finalizer path.
            if (!_disposed)
            {
                // Exceptions should not be thrown
                // in either case.

                if (disposing)
                {
                    if (_TFormerPrintJob != null)
                    {
                        _TFormerPrintJob.Dispose();
                        // Setting the fields to null after disposal stops a second pass from
                        // disposing the same objects again.
                        _TFormerPrintJob = null;
                    }
                    if (_chartGenerator != null)
                    {
                        _chartGenerator.Dispose();
                        _chartGenerator = null;
                    }
                }
                _disposed = true;
            }
        }

        #endregion
    }
}
