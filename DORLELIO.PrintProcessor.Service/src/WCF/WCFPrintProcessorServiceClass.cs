/*
 * Serves one WCF request/response operation for a print processor: an incoming XElement is
 * deserialized into a DataContainer, its ProcessAction selects a private handler, and the
 * handler's DataContainer is serialized back as the reply. Every handler builds its own container
 * with a Success result and overwrites it on failure, so callers always get a serialized container
 * rather than a fault. Print, PDF and text handlers wrap the payload in a PrintData and a
 * disposable PrintJob. The listing handlers read installed printers, template files, the log file
 * or configuration values and serialize them into the container's Data element.
 */
using System;

using System.Linq;
using DORLELIO.PrintProcessor.Base.DataTypes.Container;
using System.ServiceModel;
using DORLELIO.PrintProcessor.Service.WCF;
using System.Xml.Linq;
using DORLELIO.PrintProcessor.Base.Misc.Helper;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc;
using DORLELIO.PrintProcessor.WebInterface;
using System.Diagnostics;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Service.Misc;
using Configuration = DORLELIO.PrintProcessor.Base.Misc.Settings.Configuration;

namespace DORLELIO.PrintProcessor.Service.WCF
{
    /// <summary>
    /// PerCall gives each request its own instance, so the only instance field, _disposed, is never
    /// shared between concurrent calls even though Multiple concurrency is allowed.
    /// </summary>
    [ServiceBehavior(
    InstanceContextMode =InstanceContextMode.PerCall ,
    ConcurrencyMode= ConcurrencyMode.Multiple, UseSynchronizationContext=false)]
    public class WCFPrintProcessorServiceClass : DORLELIO.PrintProcessor.Service.WCF.IClient, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool); nothing else in the class reads it.
        /// </summary>
        private bool _disposed=false;


        /// <summary>
        /// Entry point of the contract; every path, including thrown exceptions, ends in a
        /// serialized DataContainer, never a thrown fault.
        /// </summary>
        public XElement RequestToPrintProcessor(XElement data)
        {
            // Fresh per call so the request and response debug lines for one call can be matched
            // in the log.
            Guid transactionId= Guid.NewGuid();
            Logger.Log(LogLevels.Debug, $"Receive call from client. TransactionGuid [{transactionId}] - Data: {data}");
            // Used for the early error replies, the default branch and the catch block; each
            // successful handler replaces it with its own container.
            DORLELIO.PrintProcessor.Base.DataTypes.Container.DataContainer dataContainerError = new DORLELIO.PrintProcessor.Base.DataTypes.Container.DataContainer();
            string message;
            XElement returnValue;
            try
            {
                // A null element cannot be deserialized, so it is answered at once with an Error
                // result and no ProcessAction.
                if (data == null)
                {
                    message = "Input is null in SendData(Input)";
                    Logger.Log(LogLevels.Warn, message);
                    dataContainerError.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, message);
                    return SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Container.DataContainer>(dataContainerError);

                }
                DataContainer dataContainerClient = SerializationHelper.deserialize<DORLELIO.PrintProcessor.Base.DataTypes.Container.DataContainer>(data);
                // Covers both a failed deserialization yielding null and a container that arrived
                // without a Data payload. Note that listing actions such as
                // GetListOfAllAvialablePrinters ignore Data, yet still need some Data element to
                // get past this check.
                if (dataContainerClient?.Data == null)
                {
                    message = $"Invalid input data: {data}";
                    Logger.Log(LogLevels.Warn, message);
                    dataContainerError.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, message);
                    return SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Container.DataContainer>(dataContainerError);
                }
                // These two values survive only in the default branch; every named case replaces
                // the whole container with the one its handler returns.
                dataContainerError.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success);
                dataContainerError.ProcessAction=dataContainerClient.ProcessAction;

                // The handler return values already carry the matching ProcessAction, so the reply
                // echoes what the client asked for.
                switch (dataContainerClient.ProcessAction)
                {
                    case ProcessActions.Print:
                        dataContainerError = PrintDocument(dataContainerClient.ProcessAction, dataContainerClient.Data);
                        break;
                    case ProcessActions.CreatePdf:
                        dataContainerError = PrintDocumentToPDF(dataContainerClient.ProcessAction, dataContainerClient.Data);
                        break;
                    case ProcessActions.PrintDocumentToText:
                        dataContainerError = PrintDocumentToText(dataContainerClient.ProcessAction, dataContainerClient.Data);
                        break;
                    case ProcessActions.GetListOfAllAvialablePrinters:
                        dataContainerError = GetListOfAllAvialablePrinter(dataContainerClient.ProcessAction);
                        break;
                    case ProcessActions.GetListOfAllAvialableLabels:
                        dataContainerError= GetListOfAllAvialableLabels(dataContainerClient.ProcessAction);
                        break;
                    case ProcessActions.GetLastLogFile:
                        dataContainerError = GetLastLogFile(dataContainerClient.ProcessAction);
                        break;
                    case ProcessActions.GetApplicationSettings:
                        dataContainerError = GetApplicationSettings(dataContainerClient.ProcessAction);
                        break;
                    // An unrecognised action keeps the echoed ProcessAction but flips the result
                    // to Error.
                    default:
                        message = $"Unknown process action {dataContainerClient.ProcessAction}";
                        Logger.Log(LogLevels.Warn, message);
                        dataContainerError.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, message);
                       break;
                }
                
                returnValue = SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Container.DataContainer>(dataContainerError);
                // The settings reply is kept out of the debug log even though passwords in it are
                // masked; every other reply is logged in full.
                string loggedData = dataContainerClient.ProcessAction == ProcessActions.GetApplicationSettings ? "[application settings not logged]" : returnValue.ToString();
                Logger.Log(LogLevels.Debug, $"Send call to client: TransactionGuid [{transactionId}] - Data:  {loggedData}");
                return returnValue;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                dataContainerError.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, $"Error processing data {ex}", ErrorCode.Unknown);
                return SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Container.DataContainer>(dataContainerError);
            }

            
        }

        /// <summary>
        /// Returns the current log file line by line; any IO error is left to the caller's catch in
        /// RequestToPrintProcessor.
        /// </summary>
        private DataContainer GetLastLogFile(ProcessActions processAction)
        {
     
            DataContainer returnValue = new DataContainer() { ProcessAction = processAction, Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success) };
            string logPath=Logger.GetLogPath();
            Logger.Log(LogLevels.Debug,logPath);
            DORLELIO.PrintProcessor.Base.DataTypes.Entities.LogFile log = new DORLELIO.PrintProcessor.Base.DataTypes.Entities.LogFile();
            // Reads the whole file into memory, so a large log produces an equally large reply.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(logPath))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    log.Line.Add(line);
                }
            }
            returnValue.Data = SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Entities.LogFile>(log);
           
            return returnValue;
        }

        /// <summary>
        /// Builds a snapshot of the configuration for the client, with the database password
        /// replaced by a mask.
        /// </summary>
        private DataContainer GetApplicationSettings(ProcessActions processAction)
        {

            DataContainer returnValue = new DataContainer() { ProcessAction = processAction, Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success) };

            // Parsing through SqlConnectionStringBuilder lets the Password key be replaced without
            // string editing; assigning Password adds that key even when the stored string uses
            // integrated security.
            System.Data.SqlClient.SqlConnectionStringBuilder dbConnectionString = new System.Data.SqlClient.SqlConnectionStringBuilder(Configuration.DbConnectionString);
            dbConnectionString.Password = @"XXXXXXXXXX";

            // Each property is copied straight from Configuration except the connection string,
            // the certificate password and DebugMode.
            DORLELIO.PrintProcessor.Base.DataTypes.Entities.ApplicationSettings appSettings = new ApplicationSettings()
            {
                DbConnectionString = dbConnectionString.ConnectionString,
                PrintJobSkipOlderThanXMin = Configuration.PrintJobSkipOlderThanXMin,
                PrintJobCancelAfterXSeconds = Configuration.PrintJobCancelAfterXSeconds,
                PrintProcessorName = Configuration.PrintProcessorName,
                NLogLogPriority = Configuration.NLogLogPriority,
                NLogLogPath = Configuration.NLogLogPath,
                SaveDocumentsToDatabase = Configuration.SaveDocumentsToDatabase,
                SaveDocumentsToDiskAsPdf = Configuration.SaveDocumentsToDiskAsPdf,
                SaveDocumentsToDiskPath = Configuration.SaveDocumentsToDiskPath,
                PrintProcessorPrintWithoutPrinter = Configuration.PrintProcessorPrintWithoutPrinter,
                PrintProcessorStandaloneMode = Configuration.PrintProcessorStandaloneMode,
                PrintProcessorPollCycleInSec = Configuration.PrintProcessorPollCycleInSec,
                SaveDocumentsToDiskAsHtml = Configuration.SaveDocumentsToDiskAsHtml,
                SaveDocumentsToDiskAsJpg = Configuration.SaveDocumentsToDiskAsJpg,
                SaveDocumentsToDiskAsTxt = Configuration.SaveDocumentsToDiskAsTxt,
                PrintProcessorIndividualTempPathActive = Configuration.PrintProcessorIndividualTempPathActive,
                PrintProcessorIndividualTempPath = Configuration.PrintProcessorIndividualTempPath,
                PrintProcessorIndividualTemplatePathActive = Configuration.PrintProcessorIndividualTemplatePathActive,
                PrintProcessorIndividualTemplatePath = Configuration.PrintProcessorIndividualTemplatePath,
                LicenseData = Configuration.LicenseData,
                CertificatePath = Configuration.CertificatePath,
                CertificatePassword = string.IsNullOrEmpty(Configuration.CertificatePassword) ? Configuration.CertificatePassword : @"XXXXXXXXXX",
                WebInterfaceHttp = Configuration.WebInterfaceHttp,
                WebInterfaceHttps = Configuration.WebInterfaceHttps,
                WebInterfaceHttpPort = Configuration.WebInterfaceHttpPort,
                WebInterfaceHttpsPort = Configuration.WebInterfaceHttpsPort,
                WcfHost = Configuration.WcfHost,
                WcfHostPort = Configuration.WcfHostPort,
                WcfMexPort = Configuration.WcfMexPort,
                WcfMexUse = Configuration.WcfMexUse,
                RawIpPort = Configuration.RawIpPort,
                DebugMode = (int)Configuration.NLogLogPriority < 4,
            };
            // Serialized into Data; the outer reply is later kept out of the debug log by
            // RequestToPrintProcessor.
            returnValue.Data = SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Entities.ApplicationSettings>(appSettings);
            return returnValue;
        }
        /// <summary>
        /// Lists the names of the printers installed on the machine that hosts the service; an
        /// empty list is still a Success.
        /// </summary>
        private DataContainer GetListOfAllAvialablePrinter(ProcessActions processAction)
        {

            DataContainer returnValue = new DataContainer() { ProcessAction = processAction, Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success) };

            DORLELIO.PrintProcessor.Base.DataTypes.Entities.PrinterNames data = new DORLELIO.PrintProcessor.Base.DataTypes.Entities.PrinterNames();
            foreach (String printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                data.Name.Add(printer.ToString());
            }
            returnValue.Data = SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Entities.PrinterNames>(data);
            return returnValue;
        }
        /// <summary>
        /// Lists template files by name only, without directory, from the configured template path.
        /// </summary>
        private DataContainer GetListOfAllAvialableLabels(ProcessActions processAction)
        {

            DataContainer returnValue = new DataContainer() { ProcessAction = processAction, Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success) };

            DORLELIO.PrintProcessor.Base.DataTypes.Entities.LabelNames data = new DORLELIO.PrintProcessor.Base.DataTypes.Entities.LabelNames();
            // With a three-letter extension pattern, Directory.GetFiles also matches extensions
            // that merely start with tff, such as name.tffx.
            foreach (String printer in System.IO.Directory.GetFiles(DORLELIO.PrintProcessor.Base.Misc.Settings.Configuration.PrintProcessorTemplatePath, "*.tff"))
            {
                data.Name.Add(System.IO.Path.GetFileName(printer));
            }
            returnValue.Data = SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Entities.LabelNames>(data);
            return returnValue;
        }
        /// <summary>
        /// Runs the optional disk exports in a fixed order, PDF, HTML, text, JPG, and then prints;
        /// the first failing step returns at once and every later step is skipped.
        /// </summary>
        private DataContainer PrintDocument(ProcessActions processAction, XElement data)
        {

            DataContainer returnValue = new DataContainer() { ProcessAction = processAction, Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success) };

            // PrintData is built from the XML text of the payload; its nullable fields override
            // configuration per request.
            PrintData printData = new PrintData(data.ToString());
            
            // The using block disposes the PrintJob on every early return as well as on the normal
            // path.
            using (PrintJob printJob = new PrintJob(printData))
            {
                // A value of null in printData.SaveDocumentsToDiskAsPdf falls back to the
                // configuration flag; true or false from the request wins over it. HTML, text and
                // JPG exports below have no such per-request override.
                if ((printData.SaveDocumentsToDiskAsPdf ?? Configuration.SaveDocumentsToDiskAsPdf) && (!printJob.SavePdfDocumentToDisk()))
                {
                    returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, "Error while saving document as pdf. Check PrintProcessor log!", ErrorCode.Unknown);
                    return returnValue;
                }
                if ((Configuration.SaveDocumentsToDiskAsHtml) && (!printJob.SaveHtmlDocumentToDisk()))
                {
                    returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, "Error while saving document as html. Check PrintProcessor log!", ErrorCode.Unknown);
                    return returnValue;
                }
                if ((Configuration.SaveDocumentsToDiskAsTxt) && (!printJob.SaveTxtDocumentToDisk()))
                {
                    returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, "Error while saving document as text. Check PrintProcessor log!", ErrorCode.Unknown);
                    return returnValue;
                }
                if ((Configuration.SaveDocumentsToDiskAsJpg) && (!printJob.SaveJpgDocumentToDisk()))
                {
                    returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, "Error while saving document as jpg. Check PrintProcessor log!", ErrorCode.Unknown);
                    return returnValue;
                }
                // Printing is skipped when the request or, failing that, configuration asks for
                // print without printer; in that case only the exports run and the result is still
                // Success.
                if (!(printData.PrintWithoutPrinter ?? Configuration.PrintProcessorPrintWithoutPrinter))
                {
                    // Exceptions from Print are caught here so their message reaches the client in
                    // the result text rather than the generic outer handler.
                    try
                    {
                        if (!printJob.Print())
                        {
                            DORLELIO.PrintProcessor.Base.Misc.Logger.Log(DORLELIO.PrintProcessor.Base.DataTypes.Enums.LogLevels.Error, "Error while printing document");

                            returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, "Error while printing document. Check PrintProcessor log!", ErrorCode.Unknown);
                            return returnValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        DORLELIO.PrintProcessor.Base.Misc.Logger.Log(DORLELIO.PrintProcessor.Base.DataTypes.Enums.LogLevels.Error, "Error while printing document", ex);
                        returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, $"Error while printing document ({ex.Message}). Check PrintProcessor log!", ErrorCode.Unknown);
                        return returnValue;
                    }
                }
            }
            // Reached only after all enabled steps succeeded; replaces the initial Success result
            // with one that carries the success ErrorCode and a message.
            returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success, "Printing successful!", ErrorCode.Success);
            return returnValue;

        }

        /// <summary>
        /// Renders the document to PDF in memory and returns it base64 encoded, without printing or
        /// writing to disk.
        /// </summary>
        private DataContainer PrintDocumentToPDF(ProcessActions processAction, XElement data)
        {
            DataContainer returnValue = new DataContainer() { ProcessAction = processAction, Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success) };
            PrintData printData = new PrintData(data.ToString());
            using (PrintJob printJob = new PrintJob(printData))
            {
                try
                {
                    // The file name is the label name plus .pdf; for example, a label named
                    // Shipping yields Shipping.pdf.
                    PdfFile pdfFile = new PdfFile()
                    {
                        File = Convert.ToBase64String(printJob.GetPdfMemoryStream().ToArray()),
                        Name = printData.LabelName + ".pdf"
                    };
                    DORLELIO.PrintProcessor.Base.Misc.Logger.Log(DORLELIO.PrintProcessor.Base.DataTypes.Enums.LogLevels.Debug, pdfFile.Name);
                    returnValue.Data = SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Entities.PdfFile>(pdfFile);


                }
                catch (Exception ex)
                {
                    DORLELIO.PrintProcessor.Base.Misc.Logger.Log(DORLELIO.PrintProcessor.Base.DataTypes.Enums.LogLevels.Error, "Error while creating pdf document", ex);
                    returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, $"Error while creating pdf document ({ex.Message}). Check PrintProcessor log!", ErrorCode.Unknown);
                    return returnValue;
                }
                
            }
            returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success, "PDF creation successful!", ErrorCode.Success);
            return returnValue;

        }

        /// <summary>
        /// Mirrors PrintDocumentToPDF, but returns the rendered text as a plain string rather than
        /// base64.
        /// </summary>
        private DataContainer PrintDocumentToText(ProcessActions processAction, XElement data)
        {
            DataContainer returnValue = new DataContainer() { ProcessAction = processAction, Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success) };
            PrintData printData = new PrintData(data.ToString());
            using (PrintJob printJob = new PrintJob(printData))
            {
                try
                {
                    // The PdfFile type is reused as a generic name-plus-content carrier; File here
                    // holds the text itself, and the name ends in .txt.
                    PdfFile textFile = new PdfFile()
                    {
                        File = printJob.GetTxtString(),
                        Name = printData.LabelName + ".txt"
                    };
                    returnValue.Data = SerializationHelper.serialize<DORLELIO.PrintProcessor.Base.DataTypes.Entities.PdfFile>(textFile);
                }
                catch (Exception ex)
                {
                    DORLELIO.PrintProcessor.Base.Misc.Logger.Log(DORLELIO.PrintProcessor.Base.DataTypes.Enums.LogLevels.Error, "Error while creating text document", ex);
                    returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Error, $"Error while creating text document ({ex.Message}). Check PrintProcessor log!", ErrorCode.Unknown);
                    return returnValue;
                }
            }
            returnValue.Result = new DORLELIO.PrintProcessor.Base.DataTypes.Messages.ResultMessage(ResultCode.Success, "Text creation successful!", ErrorCode.Success);
            return returnValue;
        }

        #region IDisposable Implementation
        /// <summary>
        /// WCF disposes each per-call instance after the reply; this only marks the instance
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            // Call the protected Dispose method.
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls are harmless because the flag is tested first, and the disposing argument
        /// is not used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // If you need thread safety, use a lock around these  
            // operations, as well as in your methods that use the resource. 
            if (!_disposed)
            {
                _disposed = true;

            }
        }
        #endregion IDisposable Implementation

    }
}
