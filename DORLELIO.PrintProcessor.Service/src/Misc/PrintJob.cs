/*
 * Wraps one TFORMer Job built from a PrintData and uses it to print, save files to disk, render
 * into memory or extract plain text. Each operation switches the job's printer type, output name,
 * page range or repository, then puts them back, so the PrinterType from PrintData stays the
 * default between calls. Every disk path goes through CombineWithinBase, which refuses results
 * outside the configured base folder. GenerateDataForReport finds the label's companion report
 * templates, prints the first page of each as ASCII into a temp file through GetTxtString, and
 * stores the text in ReportContent. Dispose releases the Job.
 */
using System;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc;
using TECIT.TFORMer;
using ReportContent = DORLELIO.PrintProcessor.Base.DataTypes.Entities.ReportContent;
using PrinterType = TECIT.TFORMer.PrinterType;

namespace DORLELIO.PrintProcessor.Service.Misc
{
    public class PrintJob : IDisposable
    {
        /// <summary>
        /// State shared by all members: the print, save and render methods change its properties
        /// before use and restore them afterward. It is set to null on Dispose.
        /// </summary>
        private TECIT.TFORMer.Job _tFormerPrintJob;

        private bool _disposed;

        private readonly PrintData _printData;

        /// <summary>
        /// Filled by GenerateDataForReport. Entries are only appended, so a second call adds the
        /// same report files again and extracts text for all of them.
        /// </summary>
        public ReportContent ReportContent { get; } = new ReportContent();

        public PrintJob(PrintData printData)
        {
            _printData = printData;

            // The PrinterType set here is the baseline that SaveDocumentToDisk, GetMemoryStream
            // and GetTxtStringForFile restore after switching to another format.
            _tFormerPrintJob = new Job
            {
                JobData = new JobDataXml(_printData.PsDataAsBase64Stream)
                {
                    ReuseValues = true
                },
                NumberOfCopies = _printData.PrintCopies,
                PrinterName = _printData.PrinterName,
                RepositoryName = _printData.LabelFullName,
                PrinterType = _printData.PrinterType
            };

            // The licence is registered on every construction, after the Job object has been
            // created.
            TECIT.TFORMer.TFORMer.License("Mem: Example Licensee", (LicenseKind)3, 1, "<TFORMER_LICENSE_KEY>");
        }

        public bool SavePdfDocumentToDisk()
        {
            Logger.Log(LogLevels.Info, "Start to save pdf file to disk.");

            var toPdfSaveResult = SaveDocumentToDisk(PrinterType.PDF);
            
            return toPdfSaveResult;
        }

        public bool SaveHtmlDocumentToDisk()
        {
            return SaveDocumentToDisk(PrinterType.HTML_REL);
        }

        public bool SaveTxtDocumentToDisk()
        {
            return SaveDocumentToDisk(PrinterType.ASCII);
        }

        public bool SaveJpgDocumentToDisk()
        {
            return SaveDocumentToDisk(PrinterType.JPEG);
        }

        public bool SavePngDocumentToDisk()
        {
            return SaveDocumentToDisk(PrinterType.PNG);
        }

        public Binary GetPdfMemoryStream()
        {
            return GetMemoryStream(PrinterType.PDF);
        }

        public Binary GetZplMemoryStream()
        {
            return GetMemoryStream(PrinterType.ZPL);
        }

        public string GetTxtString()
        {
            try
            {
                //Delete temp files
                var tempFiles = Directory.GetFiles(Settings.Configuration.PrintProcessorTempPath);
                // The try wraps the whole loop, so an exception on any one file ends the cleanup
                // for the rest. It is logged and text generation still goes ahead.
                foreach (var tempFile in tempFiles)
                {
                    var fileInfo = new FileInfo(tempFile);
                    // With PrintProcessorTempPathCleanUpDays set to 3, any file not accessed
                    // within the last three days is deleted.
                    if (fileInfo.LastAccessTime < DateTime.Now.AddDays(-Settings.Configuration.PrintProcessorTempPathCleanUpDays))
                    {
                        fileInfo.Delete();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Unable to delete temp files from temp folder.", e);
            }

            // The millisecond timestamp keeps repeated calls for the same label and Id from
            // reusing a file name. CombineWithinBase throws if LabelName makes the name resolve
            // outside the temp folder.
            var fullFileName = CombineWithinBase(Settings.Configuration.PrintProcessorTempPath, 
                $"{_printData.LabelName}{_printData.Id}{DateTime.Now:yyyyMMddHHmmssfff}.{"tmp"}");
            

            return GetTxtStringForFile(fullFileName);
        }

        private string GetTxtStringForFile(string fullFileName)
        {
            // The output name is saved because the ASCII print below overwrites it with the temp
            // file.
            var initialOutputName = _tFormerPrintJob.OutputName;
            _tFormerPrintJob.PrinterType = PrinterType.ASCII;

            Logger.Log(LogLevels.Debug, "Create file for generate data. Filename: [" + fullFileName + "]");
            
            _tFormerPrintJob.OutputName = fullFileName;
            // Only page 1 is rendered for text extraction.
            _tFormerPrintJob.ToPage = 1;
            _tFormerPrintJob.FromPage = 1;
            _tFormerPrintJob.Print();

            // A range of 0 to 0 is the same reset that SaveDocumentToDisk applies after printing.
            _tFormerPrintJob.ToPage = 0;
            _tFormerPrintJob.FromPage = 0;
            // Set Printer Type back to PrinterType in PrintData
            _tFormerPrintJob.PrinterType = _printData.PrinterType;
            _tFormerPrintJob.OutputName = initialOutputName;

            var myFile = new FileInfo(fullFileName);
            // The file is polled every 25 ms until it exists or PrintJobCancelAfterXSeconds have
            // passed.
            var utcStop = DateTime.UtcNow.AddSeconds(Settings.Configuration.PrintJobCancelAfterXSeconds);
            while (!(myFile.Exists) && (utcStop > DateTime.UtcNow))
            {
                // Wait till Task is Ready
                Task.Delay(TimeSpan.FromMilliseconds(25)).Wait();
                // FileInfo caches file state, so Refresh is needed for Exists and IsReadOnly to
                // change.
                myFile.Refresh();
            }

            // The read-only wait gets its own deadline, so the total wait can reach twice the
            // configured seconds.
            utcStop = DateTime.UtcNow.AddSeconds(Settings.Configuration.PrintJobCancelAfterXSeconds);
            while (myFile.IsReadOnly && (utcStop > DateTime.UtcNow))
            {
                // Wait till Task is Ready
                Task.Delay(TimeSpan.FromMilliseconds(25)).Wait();
                myFile.Refresh();
            }

            // If the file still does not exist when the deadline passes, ReadAllText throws
            // FileNotFoundException to the caller.
            var reportText = File.ReadAllText(fullFileName);
            return reportText;
        }

        /// <summary>
        /// Returns false, after logging, when building the output path throws. Otherwise it returns
        /// what Print returns.
        /// </summary>
        private bool SaveDocumentToDisk(PrinterType printerType)
        {
            _tFormerPrintJob.PrinterType = printerType;

            // RTF, ACL_BUF and every unlisted type keep this ".default" extension.
            var extension = ".default";

            try
            {
                switch (printerType)
                {
                    case PrinterType.JPEG:
                        extension = ".jpg";
                        break;
                    case PrinterType.PNG:
                        extension = ".png";
                        break;
                    case PrinterType.PDF:
                        extension = ".pdf";
                        break;
                    case PrinterType.HTML_REL:
                        extension = ".html";
                        break;
                    case PrinterType.ASCII:
                        extension = ".txt";
                        // ASCII output is limited to page 1, the same range used in
                        // GetTxtStringForFile.
                        _tFormerPrintJob.ToPage = 1;
                        _tFormerPrintJob.FromPage = 1;
                        break;
                    case PrinterType.RTF:
                        break;
                    case PrinterType.ACL_BUF:
                        break;
                    default:
                        break;
                }

                // This root-folder path is the fallback if the subfolder below cannot be resolved
                // or created.
                _tFormerPrintJob.OutputName = CombineWithinBase(Settings.Configuration.SaveDocumentsToDiskPath, $"{_printData.DocumentName}{extension}"); // save in root folder

                try
                {
                    // With per-label subfolders the result is base\LabelName\DocumentPath.
                    // Otherwise it is base\DocumentPath.
                    var path = Settings.Configuration.SaveDocumentsToDiskIntoSubfolderPerLabel
                        ? CombineWithinBase(Settings.Configuration.SaveDocumentsToDiskPath, _printData.LabelName, _printData.DocumentPath) // save in subfolder for label
                        : CombineWithinBase(Settings.Configuration.SaveDocumentsToDiskPath, _printData.DocumentPath);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    _tFormerPrintJob.OutputName = CombineWithinBase(path, $"{_printData.DocumentName}{extension}");
                }
                catch (Exception e)
                {
                    // Both a failed directory creation and a path rejected by CombineWithinBase
                    // end here, and the file is then written to the root folder.
                    Logger.Log(LogLevels.Error, "Could not create directory - documentPath will be ignored", e);
                }

                Logger.Log(LogLevels.Debug, $"Save document to disk [{_tFormerPrintJob.OutputName}].");

                var printResult = Print();
                // Set Printer Type back to PrinterType in PrintData
                _tFormerPrintJob.PrinterType = _printData.PrinterType;
                // The page range is reset for every type, even those that never set it.
                _tFormerPrintJob.ToPage = 0;
                _tFormerPrintJob.FromPage = 0;

                return printResult;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Could not save printed text document to disk", e);
                return false;
            }
        }

        /// <summary>
        /// Joins parts onto basePath and throws if the result leaves it. With base C:\docs, the
        /// parts "a" and "..\..\x" give C:\x, which fails. C:\docs2\a also fails because the prefix
        /// carries a trailing separator. An empty base means the current directory.
        /// </summary>
        private static string CombineWithinBase(string basePath, params string[] parts)
        {
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            var combined = Path.GetFullPath(Path.Combine(new[] { baseFull }.Concat(parts).ToArray()));
            var prefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            // The comparison ignores case, and the result may equal the base folder itself.
            if (!string.Equals(combined, baseFull, StringComparison.OrdinalIgnoreCase)
                && !combined.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Path [" + combined + "] is outside of folder [" + baseFull + "].");
            }

            return combined;
        }

        /// <summary>
        /// Returns null, after logging, when rendering fails. The finally block restores the
        /// printer type on both success and failure.
        /// </summary>
        private Binary GetMemoryStream(PrinterType printerType)
        {
            _tFormerPrintJob.PrinterType = printerType;

            try
            {
                using (var stream = new MemoryStream())
                {
                    _tFormerPrintJob.PrintToStream(stream);
                    // The bytes are copied out before the using block disposes the stream.
                    return new Binary(stream.ToArray());
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Could generate memory stream for label.", e);
            }
            finally
            {
                // Set Printer Type back to PrinterType in PrintData
                _tFormerPrintJob.PrinterType = _printData.PrinterType;
            }

            return null;
        }

        /// <summary>
        /// Prints with whatever settings the job holds at this moment, and returns false after
        /// logging any exception.
        /// </summary>
        public bool Print()
        {
            try
            {
                _tFormerPrintJob.Print();

                return true;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, "Could not print document", e);
                return false;
            }
        }

        /// <summary>
        /// For a label at C:\labels\Box.tff, this searches C:\labels for Box_report_*.tff, using
        /// the search option from PrintJobReportContentMode.
        /// </summary>
        public void GenerateDataForReport()
        {
            Logger.Log(LogLevels.Trace, "Generate Data for Report");
            var fullFileName = _printData.LabelFullName;

            var labelBaseFileName = Path.GetFileNameWithoutExtension(fullFileName);
            var dirName = Path.GetDirectoryName(fullFileName);


            Logger.Log(LogLevels.Trace, "Base file for Data generation [" + dirName + "] - [" + labelBaseFileName + "]");

            // GetDirectoryName returns null for a root path, and both return null for a null name.
            // In either case no report data is generated.
            if (labelBaseFileName == null || dirName == null)
            {
                return;
            }

            var listOfFiles =
                Directory
                    .EnumerateFiles(dirName, labelBaseFileName + "_report_*.tff", Settings.Configuration.PrintJobReportContentMode)
                    .ToList();
            foreach (var currentFileName in listOfFiles)
            {
                Logger.Log(LogLevels.Trace, "Add reporting file for processing [" + currentFileName + "] ");
                ReportContent.Content.Add(new ReportContentEntity(new FileInfo(currentFileName), "", ""));
            }


            // Each report entry replaces the job's repository, so the label's own repository is
            // saved here and put back after the loop.
            var initialRepositoryFile = _tFormerPrintJob.RepositoryName;

            foreach (var entry in ReportContent.Content)
            {
                Logger.Log(LogLevels.Trace, "File for report [" + entry.FullFileName + "]");

                // Print it as ASCII with Positions
                _tFormerPrintJob.RepositoryName = entry.FullFileName;
                // GetTxtString prints page 1 of this report template as ASCII and returns the
                // file's text.
                entry.Value = GetTxtString();
            }


            // Because of the multiple modification within this job we set it back to the initial file
            _tFormerPrintJob.RepositoryName = initialRepositoryFile;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls do nothing.
            if (_disposed) return;

            if (disposing && _tFormerPrintJob != null)
            {
                _tFormerPrintJob.Dispose();
                _tFormerPrintJob = null;
            }

            _disposed = true;
        }
    }
}
