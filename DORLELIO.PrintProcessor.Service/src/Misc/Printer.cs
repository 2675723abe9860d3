/*
 * Each instance owns one queue of print items and one long-running worker that drains it, so that
 * printer's items are handled one at a time in arrival order. The constructor creates the queue,
 * enqueues the first item through AddPrintData and then starts the worker, while later items
 * arrive through AddPrintData. For each item the worker either sends a raw sequence over the
 * network or builds a document with PrintJob, optionally stores or saves it, prints it within a
 * time limit and writes a status for the item to the database. A timeout sets a shared flag that
 * makes the worker cancel the queued items that follow until the late print finishes.
 */
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc;
using DORLELIO.PrintProcessor.Base.Misc.Helper;
using System;
using System.Collections.Concurrent;
using System.Data.Linq;
using System.Linq;
using System.Threading.Tasks;
using Logger = DORLELIO.PrintProcessor.Base.Misc.Logger;

namespace DORLELIO.PrintProcessor.Service.Misc
{
    public class Printer
    {
        public string Name { get; set; }
        private BlockingCollection<PrintData> _printDataItems;
        /// <summary>
        /// Written by the worker, by the background print task and by its continuation; while true,
        /// dequeued items are marked CanceledDueToTimeout instead of being printed.
        /// </summary>
        private bool _timeoutOccurred;
        private Task _printerTask;

        public Printer(string name, PrintData printData)
        {
            Name = name;
            _printDataItems = new BlockingCollection<PrintData>();
            AddPrintData(printData);
            // LongRunning suits this consumer, which blocks for the lifetime of the instance
            // waiting for new items.
            _printerTask = new Task(HandlePrintJob, TaskCreationOptions.LongRunning);
            _printerTask.Start();
        }

        private void HandlePrintJob()
        {
            // The consuming enumeration blocks while the queue is empty and ends only once adding
            // is marked complete; any exception that escapes an item stops the worker through
            // break.
            while (!_printDataItems.IsAddingCompleted)
            {
                try
                {
                    foreach (PrintData printData in _printDataItems.GetConsumingEnumerable())
                    {
                        if (!_timeoutOccurred)
                            ExtractXmlDataAndPrint(printData);
                        else
                            DatabaseHandler.Database_UpdateLabelID(printData.Id, (int)PrintStatuses.CanceledDueToTimeout);

                        Logger.Log(LogLevels.Trace, $"_printDataItems.Count [{_printDataItems.Count}]");
                    }
                }
                catch (OperationCanceledException e)
                {
                    Logger.Log(LogLevels.Error, e.ToString());
                    break;
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, e.ToString());
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false only when printing timed out; every other outcome, failures included,
        /// returns true after recording a status.
        /// </summary>
        private bool ExtractXmlDataAndPrint(PrintData printData)
        {
            // A raw sequence skips document generation entirely.
            if(printData.RawIpSequence != null)
            {
                PrintRawData(printData);
                return true;
            }

            try
            {
                using (var printJob = new PrintJob(printData))
                {
                    printJob.GenerateDataForReport();

                    var document = printJob.GetPdfMemoryStream();
                    // An empty or missing stream means the template produced no pages, so nothing
                    // is printed and ContainsNoPages is recorded.
                    if (document == null || document.Length == 0)
                    {
                        Logger.Log(LogLevels.Error, $"Label could not be printed. Because the document contains no pages (validate template bookmarks against generation). Id [{printData.Id}] / Printer [{printData.PrinterName}]");
                        DatabaseHandler.Database_UpdateLabelID(printData.Id, (int)PrintStatuses.ContainsNoPages);
                        return true;
                    }

                    if (Settings.Configuration.SaveDocumentsToDatabase)
                    {
                        var documentData = printJob.GetPdfMemoryStream();
                        DatabaseHandler.Database_AddDocument(printData.Id, documentData);
                    }

                    // A non-null per-item value overrides the global setting; null falls back to
                    // the configuration.
                    if (printData.SaveDocumentsToDiskAsPdf ?? Settings.Configuration.SaveDocumentsToDiskAsPdf)
                        printJob.SavePdfDocumentToDisk();

                    if (Settings.Configuration.SaveDocumentsToDiskAsHtml)
                        printJob.SaveHtmlDocumentToDisk();

                    if (Settings.Configuration.SaveDocumentsToDiskAsTxt)
                        printJob.SaveTxtDocumentToDisk();

                    if (Settings.Configuration.SaveDocumentsToDiskAsJpg)
                        printJob.SaveJpgDocumentToDisk();

                    // Uses the same null fallback; when printing is disabled, reports and the
                    // Success status are still recorded below.
                    if (!(printData.PrintWithoutPrinter ?? Settings.Configuration.PrintProcessorPrintWithoutPrinter))
                    {
                        if (printData.UseRfid)
                        {
                            using (var rfidHelper = new RfidHelper())
                            {
                                rfidHelper.PrintLabel(printData);

                                printJob.ReportContent.Content.AddRange(rfidHelper.Report);
                            }
                        }
                        else
                        {
                            // Printing runs on its own task with a fresh PrintJob so that the wait
                            // can be bounded; a timed-out task is not cancelled and keeps running.
                            var printTask = Task.Factory.StartNew(() =>
                            {
                                using (var printProcessing = new PrintJob(printData))
                                {
                                    Logger.Log(LogLevels.Debug, $"Start printing: Id [{printData.Id}] / Printer [{printData.PrinterName}]");

                                    printProcessing.Print();

                                    // A completed print clears any earlier timeout, so queued
                                    // items are printed normally again.
                                    _timeoutOccurred = false;

                                    Logger.Log(LogLevels.Debug, $"Complete printing: Id [{printData.Id}] / Printer [{printData.PrinterName}]");
                                }
                            });

                            // With a setting of 30, the worker moves on after 30 seconds even if
                            // the print is still running; an exception thrown inside the task
                            // surfaces here and reaches the outer catch.
                            printTask.Wait(TimeSpan.FromSeconds(Settings.Configuration.PrintJobCancelAfterXSeconds));

                            if (!printTask.IsCompleted)
                            {
                                Logger.Log(LogLevels.Error, $"Label could not be printed because of a timeout. Id [{printData.Id}] / Printer [{printData.PrinterName}]");

                                // On timeout, report content is stored only when configured to be
                                // saved regardless of the result.
                                if (printJob.ReportContent.Content.Count > 0 && Settings.Configuration.ReportContentRegardlessToPrintResult)
                                    DatabaseHandler.Database_AddData(printData.Id, printJob.ReportContent);

                                DatabaseHandler.Database_UpdateLabelID(printData.Id, (int)PrintStatuses.CanceledDueToTimeout);

                                _timeoutOccurred = true;
                                // Clears the flag once the late print finishes successfully; if it
                                // faults or is canceled, the flag stays set.
                                printTask.ContinueWith(t => _timeoutOccurred = false, TaskContinuationOptions.OnlyOnRanToCompletion);

                                return false;
                            }
                        }
                    }
                    else
                        Logger.Log(LogLevels.Warn, "Print to real printer is deactivated.");

                    // Report content, including lines added by the RFID path, is written before
                    // the Success status.
                    if (printJob.ReportContent.Content.Count > 0)
                        DatabaseHandler.Database_AddData(printData.Id, printJob.ReportContent);

                    DatabaseHandler.Database_UpdateLabelID(printData.Id, (int)PrintStatuses.Success);

                    Logger.Log(LogLevels.Info, $"Processed printJobID [{printData.Id}]");
                }
            }
            catch (Exception e)
            {
                // Any failure, including one raised by the print task, is recorded as
                // PrintProcessorNotInstalled.
                Logger.Log(LogLevels.Error, "Incorrect XML.", e);
                DatabaseHandler.Database_UpdateLabelID(printData.Id, (int)PrintStatuses.PrintProcessorNotInstalled);
            }

            return true;
        }
		
		/// <summary>
		/// Sends the sequence to the printer name on the configured raw port and records Success or
		/// Error; failures are logged only at Debug level.
		/// </summary>
		private void PrintRawData(PrintData printData)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Send RawIpSequence [{printData.RawIpSequence}] ");
                RawPrinterHelper.Print(printData.PrinterName, Settings.Configuration.RawIpPort, printData.RawIpSequence);
                DatabaseHandler.Database_UpdateLabelID(printData.Id, (int)PrintStatuses.Success);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Debug, $"Error while sending RawIpSequence [{e}] ");
                DatabaseHandler.Database_UpdateLabelID(printData.Id, (int )PrintStatuses.Error);
            }
        }

        /// <summary>
        /// Null items are ignored, as is any item whose Id is still waiting in the queue; an item
        /// already taken by the worker is no longer in the queue, so its Id can be added again.
        /// </summary>
        public void AddPrintData(PrintData printData)
        {
            Logger.Log(LogLevels.Info, $"Start processing PrintJobId [{printData?.Id}]");
            Logger.Log(LogLevels.Debug, $"Try to insert id [{printData?.Id}]");

            if (printData == null) return;
            if (_printDataItems.Any(item => item.Id == printData.Id)) return;

            _printDataItems.TryAdd(printData);
        }
    }
}
