/*
 * Sends print jobs and queries to a remote print service over a WCF TCP channel, and writes to a
 * local file any document the service renders. Each public call builds a request object,
 * serializes it to XML and hands it to sendDataToPrintProcessor, which opens a channel, sends one
 * request, closes the channel and deserializes the reply into a PrinterDataContainer. Print either
 * forwards a job to a printer or hands it to PrintToFile, which asks for a PDF or a text document
 * and stores the returned content on disk. No state is kept between calls, so the methods can be
 * called in any order.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.ServiceModel;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Printing {

    /// <summary>
    /// The MEF export lets a composition container supply this class wherever an IPrinter is
    /// imported.
    /// </summary>
    [Export(typeof(IPrinter))]
    public class PrintingProcessor : IPrinter {

        public string Name => "PrintProcessor";

        public string Description => "Drucken über DORLELIO.PrintProcessor.Service";

        /// <summary>
        /// A fresh channel is built for every request and the factory is not kept; the caller must
        /// close the returned channel. Any exception during setup is logged and turns into null,
        /// which the caller reports as a missing connection.
        /// </summary>
        private IClient getPrintProcessorService(string printProcessor) {
            try {
                // Replies may be up to 104857600 bytes (100 × 1024 × 1024, i.e. 100 MiB), which
                // leaves room for rendered documents carried inside the XML reply.
                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None, false) { MaxReceivedMessageSize = 104857600 };
                // All four timeouts are 5 seconds, so an unreachable or stalled service fails a
                // call after about five seconds rather than blocking the caller for long.
                binding.OpenTimeout = TimeSpan.FromSeconds(5);
                binding.CloseTimeout = TimeSpan.FromSeconds(5);
                binding.ReceiveTimeout = TimeSpan.FromSeconds(5);
                binding.SendTimeout = TimeSpan.FromSeconds(5);

                EndpointAddress address = new EndpointAddress(printProcessor);
                // CreateChannel does not connect yet; an unreachable host only shows up when the
                // first request is sent, inside the try block of sendDataToPrintProcessor.
                return new ChannelFactory<IClient>(binding, address).CreateChannel();
            } catch (Exception ex) {
                Logger.Log(LogLevels.Error, "getPrintProcessorService failed", ex, LogDestination.FILE);
                return null;
            }
        }

        /// <summary>
        /// A faulted WCF channel throws on Close, so it is aborted instead; if Close fails for any
        /// other reason, Abort still releases the channel. Objects that are not communication
        /// objects are ignored.
        /// </summary>
        private static void closeChannel(IClient printService) {
            ICommunicationObject channel = printService as ICommunicationObject;
            if (channel == null) {
                return;
            }
            try {
                if (channel.State == CommunicationState.Faulted) {
                    channel.Abort();
                } else {
                    channel.Close();
                }
            } catch (Exception) {
                channel.Abort();
            }
        }

        /// <summary>
        /// Every path returns a non-null container whose Result is set: either the service reply or
        /// an ERROR result that keeps the original action and message.
        /// </summary>
        private PrinterDataContainer sendDataToPrintProcessor(string printProcessor, PrintProcessActions processAction, XElement message) {
            Logger.Log(LogLevels.Info, $"Sending data to {printProcessor} with action {processAction} and content {message}", LogDestination.FILE);

            PrinterDataContainer result = new PrinterDataContainer(processAction, message, new ResultMessage(ResultCode.SUCCESS));

            // RelativeOrAbsolute also accepts relative strings; one that passes here but is
            // refused by EndpointAddress makes getPrintProcessorService return null, which leads
            // to the "No connection" error below.
            if (!Uri.IsWellFormedUriString(printProcessor, UriKind.RelativeOrAbsolute)) {
                string errorMessage = "Uri of DORLELIO.PrintProcessor.Service is invalid";
                result.Result = new ResultMessage(ResultCode.ERROR, errorMessage);
                return result;
            }

            IClient printService = getPrintProcessorService(printProcessor);

            if (printService == null) {
                string errorMessage = "No connection to DORLELIO.PrintProcessor.Service";
                result.Result = new ResultMessage(ResultCode.ERROR, errorMessage);
                return result;
            }

            // The request is a second container without a result, kept apart from the pre-filled
            // result so that no SUCCESS result is sent to the service.
            PrinterDataContainer requestContainer = new PrinterDataContainer(processAction, message);

            XElement resultData;
            try {
                XElement serializedResult = Helper.Serialize<PrinterDataContainer>(requestContainer, false);
                // Connection failures surface here rather than when the channel is created, which
                // is why only this error carries NOCONNECTTOPRINTER.
                resultData = printService.RequestToPrintProcessor(serializedResult);
            } catch (Exception ex) {
                string errorMessage = "No connection to DORLELIO.PrintProcessor.Service: " + ex.Message;
                result.Result = new ResultMessage(ResultCode.ERROR, errorMessage, ErrorCode.NOCONNECTTOPRINTER);
                return result;
            } finally {
                // The channel is closed on success and on failure, before the reply is
                // deserialized, so no channel outlives a request.
                closeChannel(printService);
            }

            // From here the reply replaces the pre-built result, so a reply that deserializes with
            // a Result keeps whatever action and data the service put into it.
            result = Helper.Deserialize<PrinterDataContainer>(resultData);
            if (result == null || result.Result == null) {
                if (result == null) {
                    result = new PrinterDataContainer(processAction, message);
                }
                string errorMessage = "Missing data in result from DORLELIO.PrintProcessor.Service";
                result.Result = new ResultMessage(ResultCode.ERROR, errorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Only the result code of the reply reaches the caller; the service's message and error
        /// code are dropped.
        /// </summary>
        public ResultMessage Print(string printProcessor, PrinterEventing printerEventing, Test test, Test previousTest) {
            Logger.Log(LogLevels.Info, "Start printing on " + printProcessor, LogDestination.FILE);

            // File output bypasses the printProcessor argument and uses the address stored in
            // printerEventing.
            if (printerEventing.PrintToFileOnly) {
                return PrintToFile(printerEventing, test, previousTest);
            }

            PrintData printData = GetPrintData(printerEventing, test, previousTest);
            XElement printDataXML = Helper.Serialize<PrintData>(printData, false);

            PrinterDataContainer printResult = sendDataToPrintProcessor(printProcessor, PrintProcessActions.PrintDocument, printDataXML);

            if (printResult == null) {
                return new ResultMessage(ResultCode.ERROR, "Result from PrintProcessor was null");
            }

            return new ResultMessage(printResult.Result.Code);
        }

        /// <summary>
        /// The file name picks the rendering: a name ending in ".pdf" in any case, e.g.
        /// "Report.PDF", requests PDF output, while any other name, or no name, requests text.
        /// </summary>
        private ResultMessage PrintToFile(PrinterEventing printerEventing, Test test, Test previousTest) {
            Logger.Log(LogLevels.Info, "Start printing to file", LogDestination.FILE);
            bool isPdf = false;

            PrintData printData = GetPrintData(printerEventing, test, previousTest);
            XElement printDataXML = Helper.Serialize<PrintData>(printData, false);

            PrinterDataContainer printResult;

            if (!string.IsNullOrEmpty(printerEventing.FileName) && printerEventing.FileName.ToLower().EndsWith(".pdf")) {
                isPdf = true;
                printResult = sendDataToPrintProcessor(printerEventing.PrintProcessorAddress, PrintProcessActions.PrintDocumentToPDF, printDataXML);

                if (printResult == null || printResult.Data == null) {
                    return new ResultMessage(ResultCode.ERROR, "Result from PrintProcessor was null");
                }
            } else {
                printResult = sendDataToPrintProcessor(printerEventing.PrintProcessorAddress, PrintProcessActions.PrintDocumentToText, printDataXML);

                if (printResult == null || printResult.Data == null) {
                    return new ResultMessage(ResultCode.ERROR, "Result from PrintProcessor was null");
                }
            }


            // The rendered document travels in a "File" child element of the reply data; a missing
            // or empty element counts as failure.
            XElement pfile = printResult.Data.Element("File");
            if (pfile == null || string.IsNullOrEmpty(pfile.Value)) {
                Logger.Log(LogLevels.Warn, "No file content received from printer.", LogDestination.NONE);

                return new ResultMessage(ResultCode.ERROR, "No file content received from printer.");
            }

            // With no file name, a timestamped .txt path under C:\Temp is used; the hh specifier
            // gives a 12-hour hour. The [Board] and [Result] placeholders, like any in a
            // configured name, are then resolved from the test by ReplacePrintingBookmarks.
            string path = string.IsNullOrEmpty(printerEventing.FileName) ? $@"C:\Temp\{DateTime.Now:yyyyMMddhhmmss}_[Board]_[Result].txt" : printerEventing.FileName;
            path = Helper.ReplacePrintingBookmarks(path, test);

            try {
                if (isPdf) {
                    // Only the PDF branch creates a missing target directory; the text branch
                    // relies on it existing, and a missing one lands in the catch below.
                    FileInfo file = new FileInfo(path);
                    if (!file.Directory.Exists) {
                        file.Directory.Create();
                    }
                    // File.Create overwrites an existing file of the same name.
                    using (FileStream fs = File.Create(path))
                    {
                        // PDF content arrives as Base64 text and is decoded to bytes; malformed
                        // Base64 throws and is reported as a write error.
                        byte[] content = System.Convert.FromBase64String(pfile.Value);

                        fs.Write(content, 0, content.Length);
                        fs.Flush();
                        fs.Close();
                    }
                } else {
                    using (StreamWriter writer = File.CreateText(path))
                    {
                        // Text output is written exactly as received, with no decoding.
                        writer.Write(pfile.Value);

                        writer.Flush();
                        writer.Close();
                    }
                }
            } catch (Exception ex) {
                string message = "Error writing file to path " + path;
                Logger.Log(LogLevels.Warn, message, ex, LogDestination.NONE);

                return new ResultMessage(ResultCode.ERROR, message);
            }

            return new ResultMessage(printResult.Result.Code);
        }

        /// <summary>
        /// The test data goes through two layers of XML: PSData is filled from the current and
        /// previous test and serialized into the PrintData, which the caller serializes again. Any
        /// exception is logged and yields null.
        /// </summary>
        private static PrintData GetPrintData(PrinterEventing printerEventing, Test test, Test previousTest) {
            try {
                // The null-conditional keeps this log line from throwing when test is null.
                Logger.Log(LogLevels.Info, "Get print data for test on workplace " + test?.Workplace, LogDestination.FILE);

                PSData pdata = new PSData();
                pdata.Fill(test, previousTest);

                PrintData dataContainer = new PrintData {
                    PrinterName = printerEventing.PrinterName,
                    LabelName = printerEventing.LabelName,
                    PrintCopies = printerEventing.CopiesCount,
                    PSData = Helper.Serialize<PSData>(pdata, false)
                };


                PrinterTypes type;
                // The parse result is ignored; an unparseable or empty printer type leaves type at
                // default(PrinterTypes).
                Enum.TryParse(printerEventing.PrinterType, out type);
                dataContainer.PrinterType = type;

                return dataContainer;
            } catch (Exception ex) {
                Logger.Log(LogLevels.Error, ex, LogDestination.NONE);
                return null;
            }
        }

        /// <summary>
        /// Sends an empty PrinterNames object as the request and expects a filled PrinterNames back
        /// in the reply data. Every failure returns an empty list, so callers never need a null
        /// check.
        /// </summary>
        public IEnumerable<string> GetPrinters(string instance) {
            Logger.Log(LogLevels.Info, "Get printers from " + instance, LogDestination.FILE);
            List<string> printerNames = new List<string>();

            PrinterNames emptyRequest = new PrinterNames();

            PrinterDataContainer printerListResult = sendDataToPrintProcessor(instance, PrintProcessActions.GetListOfAllAvialablePrinter, Helper.Serialize<PrinterNames>(emptyRequest, false));

            if (printerListResult == null) {
                Logger.Log(LogLevels.Error, "Failed to get printers - result is null", LogDestination.FILE);
                return printerNames;
            }

            // A non-success code is only logged; parsing continues, so any data the service sent
            // along is still used.
            if (printerListResult.Result.Code != ResultCode.SUCCESS) {
                Logger.Log(LogLevels.Error, $"Failed to get printers with error code {printerListResult.Result.ErrorCode} and message {printerListResult.Result.Message}", LogDestination.FILE);
            }

            if (printerListResult.Data == null) {
                Logger.Log(LogLevels.Error, "Missing data from PrintProcessorService", LogDestination.FILE);
                return printerNames;
            }

            PrinterNames names = Helper.Deserialize<PrinterNames>(printerListResult.Data);
            if (names == null) {
                Logger.Log(LogLevels.Error, "Wrong format of message from PrintProcessorService", LogDestination.FILE);
                return printerNames;
            }

            return names.Name;
        }

        /// <summary>
        /// Works like GetPrinters, with LabelNames as both request and reply type.
        /// </summary>
        public IEnumerable<string> GetLabels(string instance) {
            Logger.Log(LogLevels.Info, "Get labels from " + instance, LogDestination.FILE);
            List<string> labelNames = new List<string>();

            LabelNames emptyRequest = new LabelNames();

            PrinterDataContainer printerListResult = sendDataToPrintProcessor(instance, PrintProcessActions.GetListOfAllAvialableLabels, Helper.Serialize<LabelNames>(emptyRequest, false));

            if (printerListResult == null) {
                Logger.Log(LogLevels.Error, "Failed to get labels - result is null", LogDestination.FILE);
                return labelNames;
            }

            if (printerListResult.Result.Code != ResultCode.SUCCESS) {
                Logger.Log(LogLevels.Error, $"Failed to get labels with error code {printerListResult.Result.ErrorCode} and message {printerListResult.Result.Message}", LogDestination.FILE);
            }

            if (printerListResult.Data == null) {
                Logger.Log(LogLevels.Error, "Missing data from PrintProcessorService", LogDestination.FILE);
                return labelNames;
            }

            LabelNames names = Helper.Deserialize<LabelNames>(printerListResult.Data);
            if (names == null) {
                Logger.Log(LogLevels.Error, "Wrong format of message from PrintProcessorService", LogDestination.FILE);
                return labelNames;
            }

            return names.Name;
        }

        /// <summary>
        /// Unlike the list queries, a non-success code here ends the call with null, so null means
        /// either no answer or a refused request.
        /// </summary>
        public PrintProcessorSettings GetConfiguration(string instance) {
            Logger.Log(LogLevels.Info, "Get configuration from " + instance, LogDestination.FILE);

            ApplicationSettings emptyRequest = new ApplicationSettings();

            PrinterDataContainer printerListResult = sendDataToPrintProcessor(instance, PrintProcessActions.GetApplicationSettings, Helper.Serialize<ApplicationSettings>(emptyRequest, false));

            if (printerListResult == null) {
                Logger.Log(LogLevels.Error, "Failed to get configuration - result is null", LogDestination.FILE);
                return null;
            }

            if (printerListResult.Result.Code != ResultCode.SUCCESS) {
                Logger.Log(LogLevels.Error, $"Failed to get configuration with error code {printerListResult.Result.ErrorCode} and message {printerListResult.Result.Message}", LogDestination.FILE);
                return null;
            }

            if (printerListResult?.Data == null) {
                Logger.Log(LogLevels.Error, "Missing data from DORLELIO.PrintProcessor.Service", LogDestination.FILE);
                return null;
            }

            // The variable that held the empty request now holds the settings from the reply,
            // which are copied field by field into the settings object the caller receives.
            emptyRequest = Helper.Deserialize<ApplicationSettings>(printerListResult.Data);
            if (emptyRequest != null) {
                return new PrintProcessorSettings {
                    DB_ConnectionString = emptyRequest.DB_ConnectionString,
                    DB_ReconnectCycle = emptyRequest.DB_ReconnectCycle,
                    DB_SkipPrintJobsOlderThanXMin = emptyRequest.DB_SkipPrintJobsOlderThanXMin,
                    DebugMode = emptyRequest.DebugMode,
                    LIC_ActivationKey = emptyRequest.LIC_ActivationKey,
                    LIC_ID = emptyRequest.LIC_ID,
                    LIC_InstallID = emptyRequest.LIC_InstallID,
                    LogPath = emptyRequest.LogPath,
                    PrintProcessorName = emptyRequest.PrintProcessorName,
                    SaveDocumentsToDatabase = emptyRequest.SaveDocumentsToDatabase,
                    SaveDocumentsToDisk = emptyRequest.SaveDocumentsToDisk,
                    SaveDocumentsToDiskPath = emptyRequest.SaveDocumentsToDiskPath,
                    WithoutPrinter = emptyRequest.WithoutPrinter
                };
            } else {
                Logger.Log(LogLevels.Error, "Wrong format of message from DORLELIO.PrintProcessor.Service", LogDestination.FILE);
                return null;
            }
        }

        /// <summary>
        /// Nothing to set up: each request builds and closes its own channel.
        /// </summary>
        public void Init() {
        }
    }
}
