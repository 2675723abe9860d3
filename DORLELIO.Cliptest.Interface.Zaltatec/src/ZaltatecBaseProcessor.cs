/*
 * Serves as the production-server side of the clip test service. Settings are loaded from a
 * settings file, one workplace handler is kept per registered workplace, and the handlers'
 * RequestAction, ErrorOccured and TestStop events are raised again as this object's own events,
 * while ReadyStartTest is left to a subclass. Scanner messages are sent by workplace name to that
 * handler's scan container, optionally checked against the expected scan sequence first.
 * Subclasses call CreateReportFile, which fills an @-delimited text template from the given test,
 * the handler's latest clip test, backend counters and a shift table read from a CSV file. Init
 * must run before the other members, because it creates the handler list and board dictionary they
 * read; Dispose empties and drops that list.
 */
using Microsoft.VisualBasic.FileIO;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interface.ZALTATEC.SettingsControl;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using ZaltatecSettingsManager = DORLELIO.Cliptest.Base.Misc.Helper;

namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    /// <summary>
    /// Subclasses supply Name, UiElement, the ReadyStartTest handler, UpdateProcessStatus,
    /// ReceiverProcessor_ClipChanged and GetClipsToTest. This base holds the settings, the handler
    /// list and the event wiring they share.
    /// </summary>
    public abstract class ZaltatecBaseProcessor : IProductionServer, IDisposable
    {
        /// <summary>
        /// Used for connection tests, counters, clip logs and variants. CheckSettingsChanged
        /// replaces it and Dispose sets it to null.
        /// </summary>
        protected IBackend _backend;
        /// <summary>
        /// Init, CheckSettingsChanged and UpdateSettings load it from disk; SaveSettings replaces
        /// it with the view model's result.
        /// </summary>
        protected Settings _settings;
        /// <summary>
        /// Resolved against the application base directory. Init writes a default template under
        /// this name only when no file exists there.
        /// </summary>
        protected const string ReportTemplateFileName = "ReportTemplate.txt";
        /// <summary>
        /// Resolved against the application base directory. The Shift bookmark re-reads this file
        /// for every report, so edits take effect without a restart.
        /// </summary>
        protected const string ShiftsConfigFileName = "Shifts.csv";
        /// <summary>
        /// RegisterClient keeps at most one handler per workplace. Lookups go by Workplace in scan
        /// and status calls and by ClientId in session, operator and action calls.
        /// </summary>
        protected List<ZaltatecWorkplaceHandler> _workplaceHandlers;
        /// <summary>
        /// Loaded from a relative path under DORLELIO.Cliptest/DORLELIO.Cliptest.Service.
        /// SaveSettings writes it under SettingsBase.DefaultFolder joined with that same relative
        /// path.
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Interface.Zaltatec.settings";
        /// <summary>
        /// Backing field for ViewModel; stays null until the property is first read.
        /// </summary>
        protected SettingsViewModel _viewModel;

        public abstract string Name { get; }
        public abstract object UiElement { get; }

        /// <summary>
        /// Creates the view model on first read and subscribes to its SettingsChanged at that
        /// moment only. Later reads return the same instance, so the handler is attached exactly
        /// once.
        /// </summary>
        protected SettingsViewModel ViewModel
        {
            get
            {
                if (_viewModel != null)
                {
                    return _viewModel;
                }
                _viewModel = new SettingsViewModel();
                _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                return _viewModel;
            }
        }

        /// <summary>
        /// Passes view model changes on to the public SettingsChanged event with the same
        /// arguments.
        /// </summary>
        protected void _viewModel_SettingsChanged(object? sender, EventArgs e)
        {
            OnSettingsChanged(e);
        }

        public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStart;
        /// <summary>
        /// With waitForDialogClosed set, the request is only stored, and ActionResponseReceived
        /// raises it later. Otherwise TestStart is raised at once and any stored request is
        /// dropped. Only one request is held, so a second deferred call overwrites the first.
        /// </summary>
        protected void OnTestStart(ProductionInterfaceRequestEventArgs e, bool waitForDialogClosed)
        {
            if (waitForDialogClosed)
            {
                _autoEmptyTestRequestArgs = e;
            }
            else
            {
                TestStart?.Invoke(this, e);
                _autoEmptyTestRequestArgs = null;
            }
        }

        public event EventHandler<ProductionInterfaceActionEventArgs>? RequestAction;
        /// <summary>
        /// Also used as the relay target for every handler's RequestAction.
        /// </summary>
        protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
        {
            RequestAction?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceRequestEventArgs>? TestInProcess;
        public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStop;
        /// <summary>
        /// Private because only WorkplaceHandler_TestStop raises it, relaying a handler's stop to
        /// outside listeners.
        /// </summary>
        private void OnTestStop(ProductionInterfaceRequestEventArgs e)
        {
            TestStop?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceStateEventArgs>? ConnectionEstablishedChanged;

        public event EventHandler<EventArgs>? SettingsChanged;
        /// <summary>
        /// Reached through _viewModel_SettingsChanged when the settings view reports a change.
        /// </summary>
        protected void OnSettingsChanged(EventArgs e)
        {
            SettingsChanged?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceErrorEventArgs>? ErrorOccured;
        /// <summary>
        /// Also used as the relay target for every handler's ErrorOccured.
        /// </summary>
        protected void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            ErrorOccured?.Invoke(this, e);
        }

        /// <summary>
        /// Makes Dispose(bool) do its work only once; later calls return without touching the
        /// fields.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Init replaces this with a new empty dictionary, so any board information from before
        /// that call is lost.
        /// </summary>
        protected ConcurrentDictionary<string, BoardInformation> _boardInformation;
        /// <summary>
        /// A test-start request held by OnTestStart until the next ActionResponseReceived from a
        /// known client; null when nothing is waiting.
        /// </summary>
        private ProductionInterfaceRequestEventArgs? _autoEmptyTestRequestArgs;

        /// <summary>
        /// Loads settings, creates a fresh handler list and board dictionary, and writes default
        /// shift and report template files when they are missing. A failure while creating those
        /// files is only logged, so the method always returns true with an empty error. A second
        /// call replaces the list, so handlers registered earlier are no longer tracked.
        /// </summary>
        public bool Init(IBackend backend, [NotNullWhen(false)] out string error)
        {
            error = string.Empty;

            _settings = ZaltatecSettingsManager.LoadSettings<Settings>(Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
            _backend = backend;

            _workplaceHandlers = new List<ZaltatecWorkplaceHandler>();
            _boardInformation = new ConcurrentDictionary<string, BoardInformation>();

            try
            {
                // The existence check keeps an existing shift file as it is, so the defaults never
                // overwrite a table someone has edited.
                string shiftsFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ShiftsConfigFileName);
                if (!File.Exists(shiftsFilePath))
                {
                    //File not exist. Create
                    CreateDefaultShiftFile(shiftsFilePath);
                }

                string reportTemplatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ReportTemplateFileName);
                if (!File.Exists(reportTemplatePath))
                {
                    CreateDefaultReportTemplateFile(reportTemplatePath);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }

            return true;
        }

        public void CheckSettingsChanged(IBackend backend)
        {
            _backend = backend;
            // After reloading, the new settings are pushed into every existing handler, so
            // registered workplaces follow them without registering again.
            _settings = ZaltatecSettingsManager.LoadSettings<Settings>(Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
            foreach (ZaltatecWorkplaceHandler workplaceHandler in _workplaceHandlers)
            {
                workplaceHandler.ApplyInterfaceSettings(_settings);
            }
        }

        public void UnregisterAllClients()
        {
            // ToList takes a snapshot of the ids first. UnregisterClient removes entries from
            // _workplaceHandlers, and removing during direct enumeration would throw
            // InvalidOperationException.
            foreach (string id in _workplaceHandlers.Select(wph => wph.ClientId).ToList())
            {
                UnregisterClient(id);
            }
        }

        /// <summary>
        /// Each read makes a full TestConnection call to the backend and writes a duration log
        /// line.
        /// </summary>
        public bool IsConnected => TestConnection(out _);
        /// <summary>
        /// Passes through the backend result and error text. The finally block logs the elapsed
        /// time even when the backend throws, and the exception still reaches the caller.
        /// </summary>
        public bool TestConnection([NotNullWhen(false)] out string? error)
        {
            string className = "ZaltatecProcessor";
            string functionName = nameof(TestConnection);
            var watch = new Stopwatch();
            watch.Start();

            try
            {
                return _backend.TestConnection(out error);
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Info, $"{className}.{functionName} - Duration: {watch.Elapsed}");
            }
        }

        /// <summary>
        /// A null clientId or null settings returns before the try block, so no duration is logged
        /// for those calls. The handler is matched by workplace, not by client id. An existing
        /// handler only gets the new client settings; clientId is not passed to it in that branch.
        /// </summary>
        public void RegisterClient(string clientId, ClientSettings settings)
        {
            string className = "ZaltatecProcessor";
            string functionName = nameof(RegisterClient);
            var watch = new Stopwatch();
            watch.Start();

            if (clientId == null)
            {
                return;
            }

            if (settings == null)
            {
                return;
            }

            try
            {
                ZaltatecWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(settings.Processing.Workplace));
                if (workplaceHandler != null)
                {
                    workplaceHandler.UpdateSettings(settings);
                    return;
                }

                // The handler is subscribed before it is added, so its events reach this processor
                // from the moment it becomes visible in the list.
                workplaceHandler = new ZaltatecWorkplaceHandler(clientId, settings, _settings);
                workplaceHandler.ReadyStartTest += WorkplaceHandler_ReadyStartTest;
                workplaceHandler.RequestAction += WorkplaceHandler_RequestAction;
                workplaceHandler.ErrorOccured += WorkplaceHandler_ErrorOccured;
                workplaceHandler.TestStop += WorkplaceHandler_TestStop;
                _workplaceHandlers.Add(workplaceHandler);
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Info, $"{className}.{functionName} - Duration: {watch.Elapsed}");
            }
        }

        /// <summary>
        /// Relays a handler's test stop to the public TestStop event.
        /// </summary>
        protected void WorkplaceHandler_TestStop(object? sender, ProductionInterfaceRequestEventArgs e)
        {
            OnTestStop(e);
        }

        /// <summary>
        /// Every handler whose ClientId equals clientId is unsubscribed from all four events and
        /// removed, so it can no longer raise anything through this processor. A null id returns,
        /// with the duration still logged by the finally block.
        /// </summary>
        public void UnregisterClient(string clientId)
        {
            string className = "ZaltatecProcessor";
            string functionName = nameof(UnregisterClient);
            var watch = Stopwatch.StartNew();
            try
            {
                if (clientId == null)
                {
                    return;
                }

                // The ToList snapshot is needed because the loop body removes the same handlers
                // from the list it filters.
                foreach (ZaltatecWorkplaceHandler workplaceHandler in _workplaceHandlers.Where(wph => wph.ClientId.Equals(clientId)).ToList())
                {
                    workplaceHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                    workplaceHandler.RequestAction -= WorkplaceHandler_RequestAction;
                    workplaceHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                    workplaceHandler.TestStop -= WorkplaceHandler_TestStop;
                    _workplaceHandlers.Remove(workplaceHandler);
                }
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Info, $"{className}.{functionName} - Duration: {watch.Elapsed}");
            }
        }

        protected void WorkplaceHandler_ErrorOccured(object? sender, ProductionInterfaceErrorEventArgs e)
        {
            OnErrorOccured(e);
        }

        protected void WorkplaceHandler_RequestAction(object? sender, ProductionInterfaceActionEventArgs e)
        {
            OnRequestAction(e);
        }

        protected abstract void WorkplaceHandler_ReadyStartTest(object? sender, ReadyStartTestEventArgs e);

        /// <summary>
        /// Resets the scan container of the named workplace, passing true. An unknown workplace
        /// only logs a warning. The null-conditional on the list lets calls made before Init or
        /// after Dispose end in that same warning.
        /// </summary>
        public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
        {
            ZaltatecWorkplaceHandler workplaceHandler = _workplaceHandlers?.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Warn, "WorkplaceHandler not found for workplace " + workplace);
                return;
            }

            workplaceHandler.ScanContainer?.Reset(true);
        }

        public void WriteErrorLog(Test test)
        {
        }

        /// <summary>
        /// Wraps the test in an ExportTest and hands it to the backend for writing.
        /// </summary>
        public void WriteClipLog(Test test)
        {
            _backend.WriteClipLog(new ExportTest(test));
        }

        public void WriteClipsToTest(ExportTest exportTest)
        {
        }

        /// <summary>
        /// Hands a changed test to the subclass's UpdateProcessStatus. A null test and a false
        /// result are only logged as warnings, and the duration is logged in every case.
        /// </summary>
        public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
        {
            string className = "ZaltatecProcessor";
            string functionName = nameof(TestProcessor_TestChangedEvent);
            var watch = Stopwatch.StartNew();
            try
            {
                if (e.Test == null)
                {
                    Logger.Log(LogLevels.Warn, "Error processing test changes - test argument is null");
                    return;
                }

                Test test = e.Test;

                if (!UpdateProcessStatus(test))
                {
                    Logger.Log(LogLevels.Warn, "Error updating process status for workplace=" + test.Workplace);
                }
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Info, $"{className}.{functionName} - Duration: {watch.Elapsed}");
            }
        }

        public bool ResetProcessStatus(string workplace, TestType type, string board)
        {
            return true;
        }

        /// <summary>
        /// State comes from a live TestConnection call. Workplaces are joined with '|', so handlers
        /// for W1 and W2 give "W1|W2". If a step throws, for example when settings are not loaded,
        /// the warning is logged and the element is returned with only the children added before
        /// the failure.
        /// </summary>
        public XElement GetInfo()
        {
            XElement retVal = new XElement("ProductionServerInterface");
            try
            {
                retVal.Add(new XElement("State", $"{TestConnection(out _)}"));
                retVal.Add(new XElement("Name", Name ?? ""));
                retVal.Add(new XElement("PFTEnabled", $"{_settings.PftWorkflowSettings.EnablePftWorkflow}"));
                retVal.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace))));

                //Add assembly name and version
                AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
                // Name and Version come from the assembly that contains this class, not from the
                // subclass's assembly if that is a different one.
                retVal.Add(new XElement("AssemblyName", assemblyName.Name));
                retVal.Add(new XElement("AssemblyVersion", assemblyName.Version));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, e);
            }

            return retVal;
        }

        /// <summary>
        /// Builds the status message from IsConnected, the PFT flag and the joined workplace names.
        /// For each handler it then adds custom details whose key is the bookmark name followed by
        /// the workplace, so bookmark X on workplace W1 gives "[XW1]". On an exception, Status is
        /// set to false and the exception text is added as an ErrorMessage detail; details added
        /// before the failure stay in the message.
        /// </summary>
        public StatusMessage GetStatus()
        {
            var retVal = new StatusMessage()
            {
                Name = Name,
                Description = StatusMessageDescriptions.ProductionInterface
            };

            try
            {
                retVal.Status = IsConnected;
                retVal.StatusDetails.Add(new StatusDetail(StatusDetailKeys.EnablePftWorkflow, $"{_settings.PftWorkflowSettings.EnablePftWorkflow}") { Description = "Pft Workflow Enabled" });
                retVal.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.Workplaces,
                    Value = string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace)) ?? ""
                });
                foreach (ZaltatecWorkplaceHandler workplaceHandler in _workplaceHandlers)
                {
                    // Printing bookmarks are filled from the handler's scan container, so they are
                    // listed even when the workplace has no test yet.
                    foreach (PrintingBookmarks bookmark in PrintingBookmarksMethods.GetClientScanContainerBookmarks())
                    {
                        retVal.CustomDetails.Add(new CustomDetail($"[{bookmark}{workplaceHandler.Workplace}]", Helper.ReplacePrintingBookmarks($"[{bookmark}]", workplaceHandler.ScanContainer)));
                    }

                    // Report bookmarks need at least one latest test. Skipping them here keeps
                    // getBookmarkValue from logging an error for every bookmark of an idle
                    // workplace.
                    if (workplaceHandler.LatestClipTest != null || workplaceHandler.LatestEmptyTest != null)
                    {
                        foreach (ReportBookmarks bookmark in Enum.GetValues<ReportBookmarks>())
                        {
                            retVal.CustomDetails.Add(new CustomDetail($"[{bookmark}{workplaceHandler.Workplace}]", getBookmarkValue(bookmark, workplaceHandler)));
                        }
                    }
                }

                return retVal;
            }
            catch (Exception ex)
            {
                retVal.Status = false;
                retVal.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ErrorMessage, Value = $"{ex}" });
                return retVal;
            }
        }
        /// <summary>
        /// The checks run in a fixed order: unknown workplace, null message, busy workplace (only
        /// when the PFT workflow is enabled), then kit validation in progress. Each of these
        /// rejects the scan with NOK before the scan container is touched. Any exception is logged
        /// as Fatal and returned as NOK with the exception text.
        /// </summary>
        public ReturnContainer HandleScanMessage(string clientId, ScannerMessage? scanMessage, string workplace, bool checkScanOrder)
        {
            try
            {
                Logger.Log(LogLevels.Info, $"Scan received: {scanMessage?.Data} of type {scanMessage?.MessageType}");
                ZaltatecWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
                if (workplaceHandler?.ScanContainer == null)
                {
                    Logger.Log(LogLevels.Error, "WorkplaceHandler for workplace " + workplace + " not found.");
                    return new ReturnContainer(ResultCode.NOK, "Workplace " + workplace + " unknown");
                }

                // The flag is set before the null-message check, so it follows the caller's
                // checkScanOrder even for scans that are rejected afterwards.
                workplaceHandler.ValidateScanSequence = checkScanOrder;

                if (scanMessage == null)
                {
                    Logger.Log(LogLevels.Warn, "Scan message is null.");
                    return new ReturnContainer(ResultCode.NOK, "Scan message is null");
                }

                if (_settings.PftWorkflowSettings.EnablePftWorkflow && workplaceHandler.IsBusy)
                {
                    string message = "Scan ignored because workplace " + workplace + " is busy";
                    Logger.Log(LogLevels.Warn, message);
                    return new ReturnContainer(ResultCode.NOK, message);
                }

                // During kit validation, only EndPrep has an effect: it stops the validator and
                // still returns NOK. Every other scan type is ignored with NOK until validation
                // ends.
                if (_settings.EnableKitValidation && workplaceHandler.KitValidator.ValidationInProgress)
                {
                    if (scanMessage.MessageType == ScannerMessageType.EndPrep)
                    {
                        workplaceHandler.KitValidator.Stop();
                        string message_ka = "Aborted waiting for kit scans on workplace " + workplace;
                        Logger.Log(LogLevels.Warn, message_ka);
                        return new ReturnContainer(ResultCode.NOK, message_ka);
                    }

                    string message2 = "Scan ignored because workplace " + workplace + " is waiting for kit scans";
                    Logger.Log(LogLevels.Warn, message2);
                    return new ReturnContainer(ResultCode.NOK, message2);
                }

                // The time is recorded before the order check, so a LotNr scan that is then
                // rejected as out of sequence still moves TimeOrderScan. The TimeScanStart
                // bookmark reports this value.
                if (scanMessage.MessageType == ScannerMessageType.LotNr)
                {
                    workplaceHandler.TimeOrderScan = DateTime.Now;
                }

                // Without the order check, the message is applied as received, and the returned
                // setting is the next scan expected after it.
                if (!checkScanOrder)
                {
                    workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);

                    return new ReturnContainer(ResultCode.OK, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
                }

                // The expected setting is read from the container before the message is applied. A
                // mismatch returns NOK carrying that setting and leaves the container unchanged.
                ScannerMessageSetting expected = workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage);

                if (expected.Id != scanMessage.MessageSettingId)
                {
                    return new ReturnContainer(ResultCode.NOK, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}." +
                                                               $" Expected scan of type {expected.MessageType}", expected);
                }

                //Received scan corresponds with the expected scan setting. Updating object.
                workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);

                // GetNextScanInSequence is called again after the update, so the caller gets the
                // scan that should follow the one just accepted.
                return new ReturnContainer(ResultCode.OK, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
                return new ReturnContainer(ResultCode.NOK, $"{e}");
            }
        }

        protected abstract bool UpdateProcessStatus(Test test);

        public abstract void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e);

        protected bool CreateReportFile(string outputPath, string templatePath, string shiftFilePath, string projectName, Test test, ZaltatecWorkplaceHandler workplaceHandler)
        {
            try
            {
                if (workplaceHandler == null)
                {
                    Logger.Log(LogLevels.Warn, "WorkplaceHandler not found for workplace " + test.Workplace + ". Skip creation of report file.");
                    return false;
                }
                Test cliptest = workplaceHandler.LatestClipTest;
                Test emptytest = test;

                if (!File.Exists(templatePath))
                {
                    Logger.Log(LogLevels.Warn, "Error generating report file - template not found " + templatePath);
                    return false;
                }

                // Tokens are found by the pattern \@([^@]*\)\@, which pairs @ signs from left to
                // right. In "a@X@b@Y@" it matches "@X@" and "@Y@". An odd number of @ signs leaves
                // the last one unmatched, and "@@" yields an empty name that no lookup resolves.
                string template = File.ReadAllText(templatePath);

                //Get all value between @-signs
                MatchCollection matches = Regex.Matches(template, @"\@([^@]*)\@");

                // string.Replace swaps every occurrence of a token at once. In the default
                // template, @User@ appears three times; all three are filled at its first match,
                // and later matches find nothing left to replace.
                foreach (var match in matches)
                {
                    // Enum.TryParse is case-sensitive and also accepts numeric strings, so "@3@"
                    // parses as bookmark value 3 whether or not that value is defined. An
                    // undefined value then falls through the switch in getBookmarkValue and is
                    // replaced with an empty string.
                    string value = match.ToString().Replace("@", "");
                    //check existing bookmark
                    if (!Enum.TryParse(value, out ReportBookmarks bookmark))
                    {
                        //check existing PO bookmark which connect to ProductionOrder or Container.
                        var replaceStr = Helper.ReplacePrintingBookmarks($"[{value}]", (Test?)emptytest ?? cliptest);
                        // A result that still contains '[' is taken as unresolved, and the token
                        // stays in place for the scan-container attempt below. The test argument
                        // is cast to Test? so that cliptest is used only when the given test is
                        // null.
                        if (!replaceStr.Contains('['))
                        {
                            template = template.Replace(match.ToString(), replaceStr);
                        }

                        //check existing bookmark which connect to scan container.
                        var replaceStr_pov = Helper.ReplacePrintingBookmarks($"[{value}]", workplaceHandler.ScanContainer);
                        // If both lookups resolve, the test's value wins, because the token has
                        // already been replaced before this second Replace runs. Tokens that
                        // neither lookup resolves stay in the output as @name@.
                        if (!replaceStr_pov.Contains('['))
                        {
                            template = template.Replace(match.ToString(), replaceStr_pov);
                        }

                        continue;
                    }

                    // Tokens that name a report bookmark are filled from the clip test, the empty
                    // test and the handler together.
                    template = template.Replace(match.ToString(), getBookmarkValue(bookmark, cliptest, emptytest, workplaceHandler));
                }

                using (StreamWriter writer = File.CreateText(outputPath))
                {
                    writer.Write(template);
                    writer.Flush();
                    writer.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, e);
                return false;
            }
        }

        /// <summary>
        /// Used by GetStatus, which has no explicit test and so takes the handler's latest clip and
        /// empty tests.
        /// </summary>
        private string getBookmarkValue(ReportBookmarks bookmark, ZaltatecWorkplaceHandler workplaceHandler)
        {
            return getBookmarkValue(bookmark, workplaceHandler.LatestClipTest, workplaceHandler.LatestEmptyTest, workplaceHandler);
        }

        /// <summary>
        /// Returns an empty string when both tests are null or the handler is null, for bookmarks
        /// the switch does not list, and when a case throws; in that last case a warning is logged.
        /// Because both tests cannot be null past the first check, the else branches that read
        /// cliptest only run with a non-null clip test. Most fields prefer the empty test when it
        /// is present.
        /// </summary>
        private string getBookmarkValue(ReportBookmarks bookmark, Test? cliptest, Test? emptyTest, ZaltatecWorkplaceHandler workplaceHandler)
        {
            string retVal = string.Empty;

            if (emptyTest == null && cliptest == null)
            {
                Logger.Log(LogLevels.Error, $"Failed to get value for bookmark {bookmark} - Emptytest and Cliptest are null");
                return retVal;
            }

            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, $"Failed to get value for bookmark {bookmark} - WorkplaceHandler is null");
                return retVal;
            }

            try
            {
                switch (bookmark)
                {
                    case ReportBookmarks.Result:
                        if (emptyTest != null)
                        {
                            // Only TestResult.IO maps to "OK"; every other result, including any
                            // not-yet-final one, gives "NOK".
                            retVal = emptyTest.Result == TestResult.IO ? "OK" : "NOK";
                        }
                        else
                        {
                            retVal = cliptest.Result == TestResult.IO ? "OK" : "NOK";
                        }
                        break;
                    case ReportBookmarks.TestType:
                        if (emptyTest != null)
                        {
                            // Labeling maps to "1" and every other test type to "2".
                            retVal = emptyTest.Type == TestType.Labeling ? "1" : "2";
                        }
                        else
                        {
                            retVal = cliptest.Type == TestType.Labeling ? "1" : "2";
                        }
                        break;
                    // With both tests, the span runs from the clip test's start to the empty
                    // test's finish and so covers both phases. For example, 10:00:00 to 10:02:30.6
                    // is 150.6 s, which Math.Round turns into "151". Math.Round rounds halves to
                    // even, so 150.5 gives "150".
                    case ReportBookmarks.TestDurationSec:
                        if (emptyTest != null)
                        {
                            if (cliptest != null)
                            {
                                retVal = $"{Math.Round((emptyTest.FinishTime - cliptest.StartTime).TotalSeconds)}";
                            }
                            else
                            {
                                retVal = $"{Math.Round((emptyTest.FinishTime - emptyTest.StartTime).TotalSeconds)}";
                            }
                        }
                        else
                        {
                            retVal = $"{Math.Round((cliptest.FinishTime - cliptest.StartTime).TotalSeconds)}";
                        }
                        break;
                    case ReportBookmarks.CurrentDateTime:
                        // This is the local time at which the report is built, not a time taken
                        // from either test.
                        retVal = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}";
                        break;
                    case ReportBookmarks.ProjectName:
                        retVal = _settings.ProjectName;
                        break;
                    case ReportBookmarks.ProjectTestsFinishedCount:
                        // Looks up the same counter entry that updateProjectCounter writes:
                        // ClientId equal to ProjectCounterName and OperatorName equal to the
                        // project name. If the backend has no such entry, the value is "0".
                        Counter? counterTF = _backend?.GetCounter()?.FirstOrDefault(c => c.ClientId == ProjectCounterName && c.OperatorName == _settings.ProjectName);
                        if (counterTF == null)
                        {
                            retVal = "0";
                        }
                        else
                        {
                            retVal = $"{counterTF.Tests}";
                        }
                        break;
                    case ReportBookmarks.ProjectTestsFinishedCountIo:
                        Counter? counterTFio = _backend?.GetCounter()?.FirstOrDefault(c => c.ClientId == ProjectCounterName && c.OperatorName == _settings.ProjectName);
                        if (counterTFio == null)
                        {
                            retVal = "0";
                        }
                        else
                        {
                            retVal = $"{counterTFio.TestsIO}";
                        }
                        break;
                    case ReportBookmarks.ProjectTestsFinishedCountNio:
                        Counter? counterTFnio = _backend?.GetCounter()?.FirstOrDefault(c => c.ClientId == ProjectCounterName && c.OperatorName == _settings.ProjectName);
                        if (counterTFnio == null)
                        {
                            retVal = "0";
                        }
                        else
                        {
                            retVal = $"{counterTFnio.TestsNIO}";
                        }
                        break;
                    case ReportBookmarks.WorkstationName:
                        // Taken from the empty test when present, otherwise from the clip test,
                        // otherwise an empty string.
                        retVal = emptyTest?.ClientId ?? cliptest?.ClientId ?? "";
                        break;
                    case ReportBookmarks.User:
                        retVal = emptyTest?.Operator ?? cliptest?.Operator ?? "";
                        break;
                    case ReportBookmarks.Shift:
                        if (emptyTest != null)
                        {
                            // The finish time is converted to local time before lookup, so the
                            // shift matches the wall-clock ranges in the shift file.
                            retVal = GetShiftInformation(emptyTest.FinishTime.ToLocalTime(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ShiftsConfigFileName));
                        }
                        else
                        {
                            retVal = GetShiftInformation(cliptest.FinishTime.ToLocalTime(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ShiftsConfigFileName));
                        }
                        break;
                    case ReportBookmarks.IdleTime:
                        retVal = $"{workplaceHandler.TimeIdleSeconds}";
                        break;
                    case ReportBookmarks.TimeScanStart:
                        // Printed without ToLocalTime, since HandleScanMessage records it with
                        // DateTime.Now. Before any LotNr scan, this prints whatever the handler's
                        // initial value is.
                        retVal = $"{workplaceHandler.TimeOrderScan:yyyy-MM-dd HH:mm:ss}";
                        break;
                    case ReportBookmarks.TimePlugStart:
                        if (cliptest != null)
                        {
                            retVal = $"{cliptest.StartTime.ToLocalTime():yyyy-MM-dd HH:mm:ss}";
                        }
                        break;
                    case ReportBookmarks.TimePrintStart:
                        // A lifted comparison with a null on either side is false, so the empty
                        // test's time is used unless the clip test printed strictly later. If the
                        // clip test printed at 10:05 and the empty test has no PrintedTime, the
                        // result is an empty string.
                        if (cliptest?.PrintedTime > emptyTest?.PrintedTime)
                        {
                            retVal = $"{cliptest?.PrintedTime?.ToLocalTime():yyyy-MM-dd HH:mm:ss}";
                        }
                        else
                        {
                            retVal = $"{emptyTest?.PrintedTime?.ToLocalTime():yyyy-MM-dd HH:mm:ss}";
                        }
                        break;
                    case ReportBookmarks.FirstCode:
                        // A null code from the handler becomes an empty string.
                        retVal = workplaceHandler.GetCrcActual() ?? string.Empty;
                        break;
                    case ReportBookmarks.TimeUnplugStart:
                        if (emptyTest != null)
                        {
                            retVal = $"{emptyTest.StartTime.ToLocalTime():yyyy-MM-dd HH:mm:ss}";
                        }
                        break;
                    case ReportBookmarks.TimeTestEnd:
                        if (emptyTest != null)
                        {
                            retVal = $"{emptyTest.FinishTime.ToLocalTime():yyyy-MM-dd HH:mm:ss}";
                        }
                        else
                        {
                            retVal = $"{cliptest.FinishTime.ToLocalTime():yyyy-MM-dd HH:mm:ss}";
                        }
                        break;
                    // LED values of the matching clips are joined with commas, so missing clips
                    // with LEDs 3 and 7 give "3,7". This filter is the same as the one used for
                    // BodyClipsRemainingToUnplug.
                    case ReportBookmarks.BodyClipsBadHolded:
                        if (emptyTest != null)
                        {
                            retVal = string.Join(",", emptyTest.Board.Clips.Where(c => c.TestState == ClipTestState.Missing).Select(c => c.LED));
                        }
                        break;
                    case ReportBookmarks.BodyClipsBadUnholded:
                        if (cliptest != null)
                        {
                            retVal = string.Join(",", cliptest.Board.Clips.Where(c => c.TestState == ClipTestState.Unplugged).Select(c => c.LED));
                        }
                        break;
                    case ReportBookmarks.BodyClipsBadUnholdedCount:
                        if (cliptest != null)
                        {
                            retVal = $"{cliptest.Board.Clips.Count(c => c.TestState == ClipTestState.Unplugged)}";
                        }
                        break;
                    case ReportBookmarks.BodyClipsGoodHolded:
                        if (cliptest != null)
                        {
                            retVal = string.Join(",", cliptest.Board.Clips.Where(c => c.TestState == ClipTestState.Clear || c.TestState == ClipTestState.Bypassed).Select(c => c.LED));
                        }
                        break;
                    case ReportBookmarks.BodyClipsNotControlled:
                        if (cliptest != null)
                        {
                            // Unplugged clips are counted here as well, so this list overlaps
                            // BodyClipsBadUnholded.
                            retVal = string.Join(",", cliptest.Board.Clips.Where(c => c.TestState == ClipTestState.NotEqualOrMore || c.TestState == ClipTestState.Unplugged || c.TestState == ClipTestState.BrokenOrMore).Select(c => c.LED));
                        }
                        break;
                    // The StartList bookmarks filter on InitialTestState rather than TestState.
                    case ReportBookmarks.StartListBcBadHolded:
                        if (cliptest != null)
                        {
                            retVal = string.Join(",", cliptest.Board.Clips.Where(c => c.InitialTestState == ClipTestState.Missing).Select(c => c.LED));
                        }
                        break;
                    case ReportBookmarks.StartListBcBadHoldedCount:
                        if (cliptest != null)
                        {
                            retVal = $"{cliptest.Board.Clips.Count(c => c.InitialTestState == ClipTestState.Missing)}";
                        }
                        else
                        {
                            retVal = $"{emptyTest.Board.Clips.Count(c => c.InitialTestState == ClipTestState.Missing)}";
                        }
                        break;
                    case ReportBookmarks.StartListBcBadUnholded:
                        if (emptyTest != null)
                        {
                            retVal = string.Join(",", emptyTest.Board.Clips.Where(c => c.InitialTestState == ClipTestState.Missing).Select(c => c.LED));
                        }
                        break;
                    case ReportBookmarks.StartListBcGoodHolded:
                        if (cliptest != null)
                        {
                            retVal = string.Join(",", cliptest.Board.Clips.Where(c => c.InitialTestState == ClipTestState.Clear || c.InitialTestState == ClipTestState.Bypassed).Select(c => c.LED));
                        }
                        break;
                    case ReportBookmarks.ListBcWj:
                        if (cliptest != null)
                        {
                            // Lists clips whose PressCount is above 1; a clip pressed exactly once
                            // is not listed.
                            retVal = string.Join(",", cliptest.Board.Clips.Where(c => c.PressCount > 1).Select(c => c.LED));
                        }
                        break;
                    case ReportBookmarks.NumberBcTested:
                        if (cliptest != null)
                        {
                            // Counts clips whose initial state is Clear, Bypassed, Missing or
                            // NeedsRetest. The clip test is preferred, and the empty test is used
                            // only when there is no clip test.
                            retVal = $"{cliptest.Board.Clips.Count(c => c.InitialTestState == ClipTestState.Clear || c.InitialTestState == ClipTestState.Bypassed || c.InitialTestState == ClipTestState.Missing || c.InitialTestState == ClipTestState.NeedsRetest)}";
                        }
                        else
                        {
                            retVal = $"{emptyTest.Board.Clips.Count(c => c.InitialTestState == ClipTestState.Clear || c.InitialTestState == ClipTestState.Bypassed || c.InitialTestState == ClipTestState.Missing || c.InitialTestState == ClipTestState.NeedsRetest)}";
                        }
                        break;
                    case ReportBookmarks.NumberAllBc:
                        if (cliptest != null)
                        {
                            // Stays empty when only an empty test exists.
                            retVal = $"{cliptest.Board.Clips.Count}";
                        }
                        break;
                    case ReportBookmarks.BodyClipsRemainingToUnplug:
                        if (emptyTest != null)
                        {
                            retVal = string.Join(",", emptyTest.Board.Clips.Where(c => c.TestState == ClipTestState.Missing).Select(c => c.LED));
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, $"Error getting value for bookmark {bookmark}.", e);
            }

            return retVal;
        }

        protected void CreateDefaultReportTemplateFile(string path)
        {
            try
            {
                var sb = new StringBuilder();
                sb.AppendLine(@";;WCT Report");
                sb.AppendLine(@"[Station]");
                sb.AppendLine(@"StationName=BCC1");
                sb.AppendLine(@"PlantName=KRAKOW");
                sb.AppendLine(@"RDCProjectName=E2XX_DOOR");
                sb.AppendLine(@"CustomerName=NORTHWIND");
                sb.AppendLine(@"");
                sb.AppendLine(@"[Date]");
                sb.AppendLine(@"Date=@CurrentDateTime@");
                sb.AppendLine(@"PartNumber=@Order@");
                sb.AppendLine(@"ProjectName=@ProjectName@");
                sb.AppendLine(@"WorkstationName=@WorkstationName@");
                sb.AppendLine(@"User=@User@");
                sb.AppendLine(@"Shift=@Shift@");
                sb.AppendLine(@"Confirmator=@User@");
                sb.AppendLine(@"Status=@Result@");
                sb.AppendLine(@"BoardID=@Board@");
                sb.AppendLine(@"ControlPhase=@TestType@");
                sb.AppendLine(@"");
                sb.AppendLine(@"[Time]");
                sb.AppendLine(@"TestingTime=@TestDurationSec@");
                sb.AppendLine(@"IdleTime=@IdleTime@");
                sb.AppendLine(@"TimeScanStart=@TimeScanStart@");
                sb.AppendLine(@"TimePlugStart=@TimePlugStart@");
                sb.AppendLine(@"TimeUnplugStart=@TimeUnplugStart@");
                sb.AppendLine(@"TimeTestEnd=@TimeTestEnd@");
                sb.AppendLine(@"");
                sb.AppendLine(@"[Test result]");
                sb.AppendLine(@"NumberBCtested=@NumberBcTested@");
                sb.AppendLine(@"NumberAllBC=@NumberAllBc@");
                sb.AppendLine(@"LoggedUser=@User@");
                sb.AppendLine(@"");
                sb.AppendLine(@"[Lists]");
                sb.AppendLine(@"BodyClipsBadHolded=@BodyClipsBadHolded@");
                sb.AppendLine(@"BodyClipsBadUnholded=@BodyClipsBadUnholded@");
                sb.AppendLine(@"BodyClipsGoodHolded=@BodyClipsGoodHolded@");
                sb.AppendLine(@"BodyClipsNotControlled=@BodyClipsNotControlled@");
                sb.AppendLine(@"BodyClipsRemainingToUnplug=@BodyClipsRemainingToUnplug@");
                sb.AppendLine(@"StartListBcBadHolded=@StartListBcBadHolded@");
                sb.AppendLine(@"StartListBcBadUnholded=@StartListBcBadUnholded@");
                sb.AppendLine(@"StartListBcGoodHolded=@StartListBcGoodHolded@");
                sb.AppendLine(@"ListBcWj=@ListBcWj@");


                File.WriteAllText(path, sb.ToString());
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, "Error creating file " + path + ".", e);
            }
        }

        /// <summary>
        /// Writes three 8-hour shifts per weekday. Each day's third shift runs 22:00 to 06:00 and
        /// is split at midnight by GetShiftInformation. The header starts with '#', which the
        /// parser treats as a comment. Errors are only logged.
        /// </summary>
        protected void CreateDefaultShiftFile(string path)
        {
            try
            {
                var sb = new StringBuilder();
                sb.AppendLine(@"#Day,Shift,Start,End");
                sb.AppendLine(@"Monday,M1,06:00,14:00");
                sb.AppendLine(@"Monday,M2,14:00,22:00");
                sb.AppendLine(@"Monday,M3,22:00,06:00");
                sb.AppendLine(@"Tuesday,T1,06:00,14:00");
                sb.AppendLine(@"Tuesday,T2,14:00,22:00");
                sb.AppendLine(@"Tuesday,T3,22:00,06:00");
                sb.AppendLine(@"Wednesday,W1,06:00,14:00");
                sb.AppendLine(@"Wednesday,W2,14:00,22:00");
                sb.AppendLine(@"Wednesday,W3,22:00,06:00");
                sb.AppendLine(@"Thursday,TH1,06:00,14:00");
                sb.AppendLine(@"Thursday,TH2,14:00,22:00");
                sb.AppendLine(@"Thursday,TH3,22:00,06:00");
                sb.AppendLine(@"Friday,F1,06:00,14:00");
                sb.AppendLine(@"Friday,F2,14:00,22:00");
                sb.AppendLine(@"Friday,F3,22:00,06:00");
                sb.AppendLine(@"Saturday,S1,06:00,14:00");
                sb.AppendLine(@"Saturday,S2,14:00,22:00");
                sb.AppendLine(@"Saturday,S3,22:00,06:00");
                sb.AppendLine(@"Sunday,SU1,06:00,14:00");
                sb.AppendLine(@"Sunday,SU2,14:00,22:00");
                sb.AppendLine(@"Sunday,SU3,22:00,06:00");

                File.WriteAllText(path, sb.ToString());
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, "Error creating file " + path + ".", e);
            }
        }

        /// <summary>
        /// Each data row is day, name, start, end, separated by comma or semicolon. Rows with fewer
        /// than four fields, or with an unparsable day or time, are logged and skipped. The method
        /// returns "Unknown" when the file is missing, when no shift matches, or on any exception.
        /// </summary>
        protected static string GetShiftInformation(DateTime timeStamp, string shiftFilePath)
        {
            try
            {
                if (!File.Exists(shiftFilePath))
                {
                    Logger.Log(LogLevels.Error, "Shift file " + shiftFilePath + " does not exist.");
                    return "Unknown";
                }

                using (TextFieldParser csv = new TextFieldParser(shiftFilePath))
                {
                    csv.Delimiters = new[] { ",", ";" };
                    csv.CommentTokens = new[] { "#" };

                    string[]? currentRow;
                    var shifts = new List<Shift>();
                    while ((currentRow = csv.ReadFields()) != null)
                    {
                        if (currentRow.Length < 4)
                        {
                            Logger.Log(LogLevels.Error, $"{shiftFilePath} : {csv.LineNumber} - not enough data. Ignoring current line");
                            continue;
                        }

                        // Day names must match DayOfWeek exactly in case. Numeric values parse
                        // too, so "1" means Monday and "0" means Sunday.
                        if (!Enum.TryParse(currentRow[0], out DayOfWeek dayOfWeek))
                        {
                            Logger.Log(LogLevels.Error, $"Value {currentRow[0]} is not a day of week. Ignoring line {csv.LineNumber}");
                            continue;
                        }
                        if (!TimeSpan.TryParse(currentRow[2], out TimeSpan start))
                        {
                            Logger.Log(LogLevels.Error, $"Value {currentRow[2]} is not a valid time format. Ignoring line {csv.LineNumber}");
                            continue;
                        }
                        if (!TimeSpan.TryParse(currentRow[3], out TimeSpan end))
                        {
                            Logger.Log(LogLevels.Error, $"Value {currentRow[3]} is not a valid time format. Ignoring line {csv.LineNumber}");
                            continue;
                        }

                        // A shift that passes midnight is stored as two parts. Monday M3
                        // 22:00–06:00 becomes Monday 22:00–24:00 and Tuesday 00:00–06:00. The % 7
                        // wraps Saturday (6) to Sunday (0), so Saturday's third shift continues on
                        // Sunday.
                        if (end < start)
                        {
                            shifts.Add(new Shift(currentRow[1], start, TimeSpan.FromHours(24), dayOfWeek));
                            shifts.Add(new Shift(currentRow[1], TimeSpan.FromHours(0), end, (DayOfWeek)(((int)dayOfWeek + 1) % 7)));
                        }
                        else
                        {
                            shifts.Add(new Shift(currentRow[1], start, end, dayOfWeek));
                        }
                    }

                    // Both range ends are inclusive, and the first match in file order wins. At
                    // Monday 14:00, M1 (06:00–14:00) comes before M2 and is returned. At Monday
                    // 06:00, M1 also wins over the Monday part of SU3, because SU3 is added last.
                    Shift shift = shifts.FirstOrDefault(s => s.DayOfWeek == timeStamp.DayOfWeek && s.Start <= timeStamp.TimeOfDay && s.End >= timeStamp.TimeOfDay);

                    return shift == null ? "Unknown" : shift.Name;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, "Error retrieving shift information from file " + shiftFilePath + ".", e);
                return "Unknown";
            }
        }

        /// <summary>
        /// _settings is replaced before writing, so the view model's values stay in use even if
        /// saving fails; that failure is logged as Fatal. Existing handlers are not updated here.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                _settings = ViewModel.Save();
                Helper.SaveSettings(_settings, Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
            }
        }

        /// <summary>
        /// Reloads from disk and pushes the values into the view model, creating it on first use.
        /// Unlike CheckSettingsChanged, registered handlers keep their current settings.
        /// </summary>
        public void UpdateSettings()
        {
            _settings = ZaltatecSettingsManager.LoadSettings<Settings>(Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
            ViewModel.Update(_settings);
        }

        public bool SendAnonymousObject(DataContainer data)
        {
            return true;
        }

        /// <summary>
        /// Used as the ClientId of the project-wide counter, paired with the project name as
        /// OperatorName, both when reading and when writing it.
        /// </summary>
        public static string ProjectCounterName = "ProjectCounter";

        /// <summary>
        /// Finds the project counter or creates one, adds one to the field matching the test's type
        /// and result, and writes the counter back to the backend. For example, a Labeling test
        /// with a NIO result, when CountEmptytestsOnly is false, adds 1 to ClipTestsNIO. Any
        /// exception is logged as Fatal and not rethrown.
        /// </summary>
        protected void updateProjectCounter(Test test)
        {
            try
            {
                Counter? counter = _backend?.GetCounter()?.FirstOrDefault(c => c.ClientId == ProjectCounterName && c.OperatorName == _settings.ProjectName);
                if (counter == null)
                {
                    counter = new Counter(ProjectCounterName, _settings.ProjectName);
                }

                // When CountEmptytestsOnly is set, Labeling tests are not counted at all. Verify
                // tests are counted in either case.
                if (test.Type == TestType.Labeling && !_settings.CountEmptytestsOnly)
                {
                    if (test.Result == TestResult.IO)
                    {
                        counter.ClipTestsIO++;
                    }
                    else
                    {
                        counter.ClipTestsNIO++;
                    }
                }

                if (test.Type == TestType.Verify)
                {
                    if (test.Result == TestResult.IO)
                    {
                        counter.EmptyTestsIO++;
                    }
                    else
                    {
                        counter.EmptyTestsNIO++;
                    }
                }

                // The counter is written back even when the test type changed none of its fields.
                _backend.UpdateCounter(counter);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
            }
        }

        /// <summary>
        /// Only a Labeling request receives the variant name; every other test type gets an unnamed
        /// Variant.
        /// </summary>
        public Variant GetVariant(string clientId, string variantName, string kskType, TestType testType)
        {
            var retVal = new Variant();
            if (testType == TestType.Labeling)
            {
                retVal.Name = variantName;
            }

            return retVal;
        }

        /// <summary>
        /// The list comes straight from the backend; clientId is not used to filter it.
        /// </summary>
        public IEnumerable<Variant> GetVariants(string clientId)
        {
            List<Variant> variants = _backend.GetVariants();

            return variants;
        }

        /// <summary>
        /// Forwards the response to the handler whose ClientId matches. After that, any test start
        /// held back by OnTestStart is raised, whichever known client answered. A response from an
        /// unknown client returns before the held request is released.
        /// </summary>
        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            ZaltatecWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId == response.ClientId);
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler for client " + response.ClientId + " not found.");
                return;
            }

            workplaceHandler.ActionResponseReceived(response);

            if (_autoEmptyTestRequestArgs != null)
            {
                OnTestStart(_autoEmptyTestRequestArgs, false);
                _autoEmptyTestRequestArgs = null;
            }
        }
        public bool CanTestBeFinished(Test test)
        {
            return true;
        }

        public abstract IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace);
        /// <summary>
        /// ProjectName is returned only when T accepts a string; otherwise the as cast yields null.
        /// CountEmptyTestsOnly comes back as "True" or "False". Any other type yields null.
        /// </summary>
        T? IProductionServer.GetValue<T>(BackendValueTypes type) where T : class
        {
            switch (type)
            {
                case BackendValueTypes.ProjectName:
                    return _settings.ProjectName as T;

                case BackendValueTypes.CountEmptyTestsOnly:
                    return _settings.CountEmptytestsOnly.ToString() as T;

                default:
                    return default;
            }
        }

        /// <summary>
        /// Resets the scan container of the handler registered for this client, passing true. An
        /// unknown client returns quietly. Exceptions are logged as warnings, and the duration log
        /// uses the runtime type name.
        /// </summary>
        public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType)
        {
            string functionName = nameof(RegisterSession);
            var watch = Stopwatch.StartNew();
            try
            {
                if (clientId == null)
                {
                    return;
                }

                ZaltatecWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
                if (workplaceHandler == null)
                {
                    return;
                }

                workplaceHandler.ScanContainer.Reset(true);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, e);
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Info, $"{GetType().Name}.{functionName} - Duration: {watch.Elapsed}");
            }
        }

        public void UnregisterSession(string clientId, ISessionProcessor session)
        {
            string functionName = nameof(UnregisterSession);
            var watch = Stopwatch.StartNew();
            try
            {

            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Info, $"{GetType().Name}.{functionName} - Duration: {watch.Elapsed}");
            }
        }

        /// <summary>
        /// Stores the operator name on the handler registered for this client. An empty id or an
        /// unknown client is ignored, and exceptions are only logged.
        /// </summary>
        public void OperatorChanged(string clientId, string operatorName)
        {
            try
            {
                if (string.IsNullOrEmpty(clientId))
                {
                    return;
                }

                ZaltatecWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
                if (workplaceHandler == null)
                {
                    return;
                }

                workplaceHandler.OperatorName = operatorName;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, e);
            }
        }

        /// <summary>
        /// With disposing true, it releases the backend, disposes each handler, then empties the
        /// list and sets it to null. Init has to run again before the handler list can be used.
        /// disposedValue is set in both paths, so any later call does nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _backend = null;

                    if (_workplaceHandlers != null)
                    {
                        foreach (ZaltatecWorkplaceHandler workplaceHandler in _workplaceHandlers)
                        {
                            workplaceHandler?.Dispose();
                        }

                        _workplaceHandlers.Clear();
                        _workplaceHandlers = null;
                    }
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the managed cleanup once and tells the garbage collector that no finalizer call is
        /// needed for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
