/*
 * Implements a production-server interface that works without an external production system. It
 * keeps one StandaloneWorkplaceHandler per workplace, feeds each handler its scans and test
 * updates, and re-raises the handlers' events as its own. Init must run first: it creates the
 * handler list and stores the backend that clip, module, variant and connection queries go to.
 * Clients are added by workplace through RegisterClient and removed by client id. Settings are
 * read from a file in LoadSettings and pushed to the handlers by CheckSettingsChanged.
 */
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Interface.Standalone
{
    /// <summary>
    /// MEF exports this class under the IProductionServer contract, so a composition container can
    /// supply it wherever that contract is imported.
    /// </summary>
    [Export(typeof(IProductionServer))]
    public class StandaloneProcessor : IProductionServer, IDisposable
    {
        #region Variables
        /// <summary>
        /// Set by Init and replaced by CheckSettingsChanged. Clip, module, variant, connection and
        /// clip-log calls all go through it. Dispose only drops the reference and does not dispose
        /// the backend.
        /// </summary>
        private IBackend _backend;
        private bool _disposed;
        /// <summary>
        /// Holds one handler per workplace, because RegisterClient updates an existing handler when
        /// the workplace matches instead of adding a second one. The list is null until Init and
        /// null again after Dispose, so most members throw if called outside that window.
        /// </summary>
        private List<StandaloneWorkplaceHandler> _workplaceHandlers;
        /// <summary>
        /// LoadSettings and SaveSettings join this name with two folder names to form the settings
        /// path.
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Interface.Standalone.settings";
        /// <summary>
        /// Filled by LoadSettings from the file or from defaults. CheckSettingsChanged passes it to
        /// every handler, and WriteErrorLog reads its CSV switch and target folder.
        /// </summary>
        private Settings _settings;
        #endregion Variables

        #region Properties

        /// <summary>
        /// This fixed name is reported in GetInfo and in the StatusMessage built by GetStatus.
        /// </summary>
        public string Name { get { return "NONE"; } }
        public object UiElement { get { return null; } }
        /// <summary>
        /// The value is not cached. Each read runs TestConnection against the backend, which also
        /// writes a debug timing entry.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return TestConnection(out string _);
            }
        }
        #endregion Properties
        #region Events
        /// <summary>
        /// Raised in two ways: with a request built here when a handler signals it is ready, and
        /// unchanged when a handler raises its own TestStart.
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;
        private void OnTestStart(ProductionInterfaceRequestEventArgs e) { TestStart?.Invoke(this, e); }
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;
        public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;
        /// <summary>
        /// Holds the last connection state that was forwarded. Because it starts at true, a first
        /// "connected" report is swallowed, and only a change to false gets through first.
        /// </summary>
        bool _connectionChangedIsConnected = true;

        protected void OnConnectionEstablishedChanged(ProductionInterfaceStateEventArgs args)
        {
            // Forwards only transitions, because several handlers may report the same state. For
            // example, two handlers each reporting false in a row raise the event once.
            if (_connectionChangedIsConnected == args.ConnectionEstablished) return;
            _connectionChangedIsConnected = args.ConnectionEstablished;
            ConnectionEstablishedChanged?.Invoke(this, args);
        }
        public event EventHandler<EventArgs> SettingsChanged;
        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;
        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;

        protected void OnRequestAction(ProductionInterfaceActionEventArgs e) { RequestAction?.Invoke(this, e); }
        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e) { ErrorOccured?.Invoke(this, e); }
        #endregion Events

        #region Dispose

        /// <summary>
        /// Unsubscribes from each handler before disposing it, so a late handler event cannot call
        /// back into this processor. The ?? guard covers Dispose being called before Init, when the
        /// list is still null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _backend = null;

                    foreach (var wph in _workplaceHandlers ?? Enumerable.Empty<StandaloneWorkplaceHandler>())
                    {
                        wph.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                        wph.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                        wph.TestStart -= WorkplaceHandler_TestStart;
                        wph.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                        wph.RequestAction -= WorkplaceHandler_RequestAction;
                        wph.Dispose();
                    }
                    _workplaceHandlers?.Clear();
                    _workplaceHandlers = null;
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalization in case a derived class adds a finalizer.
            GC.SuppressFinalize(this);
        }

        #endregion Dispose

        #region Public
        /// <summary>
        /// Resolves clip ids for a workplace. With no scanned modules, the backend is queried by
        /// KSK, board and workplace. With modules, the backend first checks the module codes and
        /// then returns clips for the module list. An unknown workplace or a failed step yields an
        /// empty list and an error log.
        /// </summary>
        public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
        {
            // Workplace is compared with string.Equals, so the match is exact and case-sensitive.
            var wph = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));

            if (wph?.ScanContainer == null)
                return new List<int>();

            if (!wph.ScanContainer.Modules.Any())
                return _backend.GetClipsToTest(ksk, board, workplace, filterClipsByWorkplace);

            // Only an empty CheckModules result lets the module-based query run. Null is logged as
            // a failed check. A non-empty result is logged as modules without mappings and ends
            // the lookup.
            var moduleIdss = _backend.CheckModules(wph.ScanContainer.Modules.Select(scan => scan.Data).ToList());

            if (moduleIdss == null)
            {
                var error = $"Error during checking the modules='{string.Join(" ", wph.ScanContainer.Modules)}'";
                Logger.Log(LogLevels.Error, error, LogDestination.Default);
                return new List<int>();
            }

            if (moduleIdss.Any())
            {
                var error = $"No mappings found for modules='{string.Join(" ", moduleIdss)}'";
                Logger.Log(LogLevels.Error, error, LogDestination.Default);
                return new List<int>();
            }

            var ids = _backend.GetClipsToTest(wph.ScanContainer.Modules.Select(scan => scan.Data).ToList())?.ToList();

            if (ids == null || !ids.Any())
            {
                var error = $"No test data found for modules={string.Join(" ", wph.ScanContainer.Modules)}";
                Logger.Log(LogLevels.Error, error, LogDestination.Default);
                return new List<int>();
            }
            return ids;
        }

        /// <summary>
        /// Builds an XML summary of this interface. If any step throws, the exception is logged and
        /// the partly filled element is still returned, so callers may see fewer child elements.
        /// </summary>
        public XElement GetInfo()
        {
            var element = new XElement("ProductionServerInterface");

            try
            {
                // State is true only when a backend exists, its name is not "EmptyBackend", and
                // the connection test passes. The && chain skips the connection test when the
                // earlier checks fail.
                element.Add(new XElement("State", $"{_backend != null && !_backend.Name.Equals("EmptyBackend") && TestConnection(out string _)}"));
                element.Add(new XElement("Name", Name ?? ""));
                // Joins each handler's configured workplace with '|'. For example, two handlers
                // give "WP1|WP2".
                element.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace))));

                var assemblyName = Assembly.GetExecutingAssembly().GetName();
                element.Add(new XElement("AssemblyName", assemblyName.Name));
                element.Add(new XElement("AssemblyVersion", assemblyName.Version));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e.Message, e, LogDestination.Default);
            }
            return element;
        }

        /// <summary>
        /// Uses the same state rule as GetInfo. On an exception, Status is forced to false and the
        /// exception text is added as an ErrorMessage detail. Details added before the failure
        /// remain in the message.
        /// </summary>
        public StatusMessage GetStatus()
        {
            var statusMessage = new StatusMessage { Name = Name, Description = StatusMessageDescriptions.ProductionInterface };
            try
            {
                statusMessage.Status = _backend != null && !_backend.Name.Equals("EmptyBackend") && TestConnection(out string _);
                statusMessage.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ProductionInterfaceClients, Value = string.Join("|", _workplaceHandlers.Select(wph => wph.ClientId)) ?? "" });
                statusMessage.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ProductionInterfaceWorkplaces, Value = string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace)) ?? "" });

                foreach (var workplaceHandler in _workplaceHandlers)
                {
                    // For every handler and every client scan-container bookmark, adds a custom
                    // detail. Its key puts the workplace inside the brackets after the bookmark,
                    // and its value is the bookmark resolved against that handler's scan
                    // container. For example, bookmark B at workplace W gives the key "[BW]".
                    foreach (var bookmark in PrintingBookmarksMethods.GetClientScanContainerBookmarks())
                    {
                        statusMessage.CustomDetails.Add(new CustomDetail($"[{bookmark}{workplaceHandler.Workplace}]", Helper.ReplacePrintingBookmarks($"[{bookmark}]", workplaceHandler.ScanContainer)));
                    }
                }
                return statusMessage;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Default);
                statusMessage.Status = false;
                statusMessage.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ErrorMessage, Value = $"{e}" });
                return statusMessage;
            }
        }

        /// <summary>
        /// Applies one scan to a workplace's scan container and returns the next expected scan. Any
        /// exception is logged as fatal and returned as an Error carrying the exception text.
        /// </summary>
        public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
        {
            try
            {
                var wph = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));

                if (wph?.ScanContainer == null)
                    return new ReturnContainer(ResultCode.Error, $"Workplace {workplace} unknown");

                if (scanMessage == null)
                {
                    Logger.Log(LogLevels.Error, "Scan message is null.", LogDestination.Default);
                    return new ReturnContainer(ResultCode.Error, "Scan message is null");
                }

                if (!checkScanOrder)
                {
                    wph.ScanContainer.HandleScannerMessage(scanMessage);
                    // The next scan is looked up after the message is applied, so the result
                    // reflects the updated sequence.
                    return new ReturnContainer(ResultCode.OK, wph.ScanContainer.GetNextScanInSequence(scanMessage));
                }
                // Queried before the message is applied, so the check compares against the
                // container's state before this scan. On a mismatch, Error is returned together
                // with the expected scan, and the container is left unchanged.
                var expectedScan = wph.ScanContainer.GetNextScanInSequence(scanMessage);

                if (expectedScan.Id != scanMessage.MessageSettingId)
                {
                    return new ReturnContainer(ResultCode.Error, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {expectedScan.MessageType}", expectedScan);
                }

                wph.ScanContainer.HandleScannerMessage(scanMessage);
                return new ReturnContainer(ResultCode.OK, wph.ScanContainer.GetNextScanInSequence(scanMessage));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e, LogDestination.Default);
                return new ReturnContainer(ResultCode.Error, $"{e}");
            }
        }

        /// <summary>
        /// Loads SettingsFile. This method must be called first.
        /// </summary>
        public bool Init(IBackend backend, out string error)
        {
            // Replaces the handler list with a new empty one, which discards earlier
            // registrations. The method returns true whatever LoadSettings does, and error comes
            // back empty because LoadSettings only logs problems.
            _workplaceHandlers = new List<StandaloneWorkplaceHandler>();
            _backend = backend;
            LoadSettings(out error);
            return true;
        }

        /// <summary>
        /// Swaps the backend first, then reloads the settings file and applies the result to every
        /// registered handler.
        /// </summary>
        public void CheckSettingsChanged(IBackend backend)
        {
            _backend = backend;
            LoadSettings(out var _);

            foreach (var workplaceHandler in _workplaceHandlers)
            {
                workplaceHandler.ApplyInterfaceSettings(_settings);
            }
        }

        public void UnregisterAllClients()
        {
            // ToList snapshots the client ids before UnregisterClient removes handlers, so the
            // list is not modified while it is being enumerated.
            foreach (var clientId in _workplaceHandlers.Select(wph => wph.ClientId).ToList())
            {
                UnregisterClient(clientId);
            }
        }

        /// <summary>
        /// Resets the workplace's scan container with true. An unknown workplace is logged and
        /// ignored, and the ?. lets this also happen before Init without throwing.
        /// </summary>
        public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
        {
            var wph = _workplaceHandlers?.FirstOrDefault(wph => wph.Workplace.Equals(workplace));

            if (wph == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {workplace}", LogDestination.Default);
                return;
            }

            wph.ScanContainer?.Reset(true);
        }

        /// <summary>
        /// Registration is keyed by workplace. If a handler already serves
        /// settings.Processing.Workplace, only its settings are updated, and the new clientId is
        /// not stored on it. A null clientId or null settings return before the try block, so no
        /// timing entry is logged for them.
        /// </summary>
        public void RegisterClient(string clientId, ClientSettings settings)
        {
            var sw = new Stopwatch();
            sw.Start();
            if (clientId == null) return;
            if (settings == null) return;

            try
            {
                var existingWph = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(settings.Processing.Workplace));

                if (existingWph != null)
                {
                    existingWph.UpdateSettings(settings);
                    return;
                }

                var workplaceHandler = new StandaloneWorkplaceHandler(clientId, settings);
                // Subscribes the five handler events. UnregisterClient and Dispose detach the same
                // five, so any event added here must be detached there too.
                workplaceHandler.ReadyStartTest += WorkplaceHandler_ReadyStartTest;
                workplaceHandler.ErrorOccured += WorkplaceHandler_ErrorOccured;
                workplaceHandler.TestStart += WorkplaceHandler_TestStart;
                workplaceHandler.ConnectionEstablishedChanged += WorkplaceHandler_ConnectionEstablishedChanged;
                workplaceHandler.RequestAction += WorkplaceHandler_RequestAction;

                _workplaceHandlers.Add(workplaceHandler);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(StandaloneProcessor)}.{nameof(RegisterClient)} - Duration: {sw.Elapsed}", LogDestination.Default);
            }
        }

        /// <summary>
        /// Applies a test change to its workplace handler. Live-mode tests are skipped and count as
        /// success. Created status puts the handler back to Idle, and any other status is sent to
        /// the handler as a ProductionServerUpdate. False means the test was null or no handler
        /// exists for its workplace.
        /// </summary>
        private bool UpdateProcessStatus(Test test)
        {
            if (test == null)
            {
                Logger.Log(LogLevels.Error, "Test is null in UpdateProcessStatus", LogDestination.Default);
                return false;
            }

            // This return comes before the stopwatch starts, so live tests produce no timing
            // entry.
            if (test.LiveMode) return true;

            var sw = new Stopwatch();
            sw.Start();
            try
            {
                var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));

                if (workplaceHandler == null)
                {
                    Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {test.Workplace}", LogDestination.Default);
                    return false;
                }

                if (test.Status == TestStatus.Created || test.Status == TestStatus.Created)
                {
                    if (workplaceHandler.State != ProcessStates.Idle)
                    {
                        workplaceHandler.State = ProcessStates.Idle;
                    }
                    return true;
                }

                workplaceHandler.Update(new ProductionServerUpdate(test));
                return true;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(StandaloneProcessor)}.{nameof(UpdateProcessStatus)} - Duration: {sw.Elapsed}", LogDestination.Default);
            }
        }

        /// <summary>
        /// Turns a handler's ready signal into a TestStart request. The sender is checked against
        /// WorkplaceHandler rather than StandaloneWorkplaceHandler. The variant field uses the
        /// backend's KSK type name for the order number, falling back to the order number when the
        /// backend, variant, type or name is missing or empty.
        /// </summary>
        private void WorkplaceHandler_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            if (!(sender is WorkplaceHandler workplaceHandler))
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler not found.", LogDestination.Default);
                return;
            }

            var variantName = _backend?.GetVariant(workplaceHandler.ScanContainer.OrderNumber)?.KSKType?.Name;
            var iRequest = new ProductionInterfaceRequest(
                workplaceHandler.Workplace,
                workplaceHandler.ScanContainer.OrderNumber,
                workplaceHandler.ScanContainer.Board,
                string.IsNullOrEmpty(variantName) ? workplaceHandler.ScanContainer.OrderNumber : variantName,
                workplaceHandler.ScanContainer.TestType,
                null);

            // Carries the handler's StartEmptyTestAfterCliptest setting, plus the sequence id and
            // custom scans from the ready event, into the event args.
            OnTestStart(new ProductionInterfaceRequestEventArgs(iRequest, workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest, e.SequenceId, e.CustomScans));
        }

        /// <summary>
        /// Re-raises the handler's event with this processor as sender and the original args; the
        /// next two handlers work the same way.
        /// </summary>
        private void WorkplaceHandler_TestStart(object sender, ProductionInterfaceRequestEventArgs e)
        {
            OnTestStart(e);
        }

        private void WorkplaceHandler_ErrorOccured(object sender, ProductionInterfaceErrorEventArgs e)
        {
            OnErrorOccured(e);
        }

        private void WorkplaceHandler_RequestAction(object sender, ProductionInterfaceActionEventArgs e)
        {
            OnRequestAction(e);
        }

        /// <summary>
        /// Routed through OnConnectionEstablishedChanged, so reports that repeat the current state
        /// are filtered out.
        /// </summary>
        private void WorkplaceHandler_ConnectionEstablishedChanged(object sender, ProductionInterfaceStateEventArgs e)
        {
            OnConnectionEstablishedChanged(e);
        }

        /// <summary>
        /// Accepts every reset without doing anything and always returns true.
        /// </summary>
        public bool ResetProcessStatus(string workplace, TestType type, string board)
        {
            return true;
        }

        /// <summary>
        /// An exception reported in the read result is logged but not thrown, and missing settings
        /// fall back to Settings.GetDefaults. If reading throws, SettingsBase.GetDefaults is used
        /// instead, and its own error is logged as fatal.
        /// </summary>
        private void LoadSettings(out string error)
        {
            error = string.Empty;

            try
            {
                var configPath = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
                var settingsResult = SettingsBase.Read<Settings>(configPath);
                Logger.Log(LogLevels.Debug, $"Loaded settings with result {settingsResult.Result}", LogDestination.Default);

                if (settingsResult.Exception != null)
                {
                    Logger.Log(LogLevels.Error, settingsResult.Exception, LogDestination.Default);
                }

                _settings = settingsResult.CurrentSettings ?? Settings.GetDefaults();

                // When version directories are off and the file does not exist, the loaded or
                // default settings are written to the same relative path, creating the file.
                // File.Exists resolves a relative path against the current working directory.
                if (!SettingsBase.UseVersionDirectories && !File.Exists(configPath))
                {
                    SaveSettings(configPath);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e, LogDestination.Default);
                _settings = SettingsBase.GetDefaults<Settings>(out var ex);

                if (ex != null)
                {
                    Logger.Log(LogLevels.Fatal, ex, LogDestination.Default);
                }
            }
        }

        /// <summary>
        /// Puts SettingsBase.DefaultFolder in front of the path, unlike the relative path that
        /// LoadSettings reads and writes.
        /// </summary>
        public void SaveSettings()
        {
            SaveSettings(Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
        }

        /// <summary>
        /// Both a returned write exception and a thrown one are only logged, so the caller never
        /// sees a failure.
        /// </summary>
        public void SaveSettings(string path)
        {
            try
            {
                var sInfos = SettingsBase.Write(_settings, path);
                Logger.Log(LogLevels.Debug, $"Saved settings with result {sInfos.Result}", LogDestination.Default);

                if (sInfos.Exception != null)
                {
                    Logger.Log(LogLevels.Error, sInfos.Exception, LogDestination.Default);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e, LogDestination.Default);
            }
        }

        public bool SendAnonymousObject(DataContainer data)
        {
            return true;
        }

        /// <summary>
        /// error is preset so it still has a message when there is no backend; otherwise the
        /// backend's TestConnection overwrites it. Every call logs its duration, including each
        /// IsConnected read.
        /// </summary>
        public bool TestConnection(out string error)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                error = "No backend available for testing connection";
                return _backend != null && _backend.TestConnection(out error);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(StandaloneProcessor)}.{nameof(TestConnection)} - Duration: {sw.Elapsed}", LogDestination.Default);
            }
        }

        /// <summary>
        /// Entry point for test changes. The outcome of the update is only logged and nothing is
        /// returned to the caller.
        /// </summary>
        public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                if (e.Test == null)
                {
                    Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null", LogDestination.Default);
                    return;
                }

                var test = e.Test;

                if (!UpdateProcessStatus(test))
                {
                    Logger.Log(LogLevels.Error, "Error updating process status for workplace=" + test.Workplace, LogDestination.Default);
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(StandaloneProcessor)}.{nameof(TestProcessor_TestChangedEvent)} - Duration: {sw.Elapsed}", LogDestination.Default);
            }
        }

        public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Removes every handler with this client id and detaches its five event subscriptions.
        /// ToList lets Remove run inside the loop without breaking the enumeration.
        /// </summary>
        public void UnregisterClient(string clientId)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                if (clientId == null) return;

                foreach (var workplaceHandler in _workplaceHandlers.Where(wph => wph.ClientId.Equals(clientId)).ToList())
                {
                    workplaceHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                    workplaceHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                    workplaceHandler.TestStart -= WorkplaceHandler_TestStart;
                    workplaceHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                    workplaceHandler.RequestAction -= WorkplaceHandler_RequestAction;

                    _workplaceHandlers.Remove(workplaceHandler);
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(StandaloneProcessor)}.{nameof(UnregisterClient)} - Duration: {sw.Elapsed}", LogDestination.Default);
            }
        }

        /// <summary>
        /// Resets the scan container of the first handler owned by this client. A null or unknown
        /// client id does nothing. Because the returns sit inside the try, the finally writes the
        /// timing entry on every path.
        /// </summary>
        public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                if (clientId == null)
                {
                    return;
                }

                var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

                if (workplaceHandler == null)
                {
                    return;
                }

                workplaceHandler.ScanContainer.Reset(true);
                return;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Default);
                return;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{GetType().Name}.{nameof(RegisterSession)} - Duration: {sw.Elapsed}", LogDestination.Default);
            }
        }

        /// <summary>
        /// Does nothing besides logging its duration.
        /// </summary>
        public void UnregisterSession(string clientId, ISessionProcessor session)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                return;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{GetType().Name}.{nameof(UnregisterSession)} - Duration: {sw.Elapsed}", LogDestination.Default);
            }
        }

        public void UpdateSettings()
        {
            LoadSettings(out var _);
        }

        /// <summary>
        /// Wraps the test in an ExportTest and passes it to the backend's clip log.
        /// </summary>
        public void WriteClipLog(Test test)
        {
            _backend.WriteClipLog(new ExportTest(test));
        }

        public void WriteClipsToTest(ExportTest exportTest)
        {
        }

        /// <summary>
        /// When LogTestErrorsToCsv is on, writes a semicolon-separated CSV of failed clips. The
        /// file name carries a UTC timestamp to the second, in the form
        /// ErrorLog_yyyyMMddHHmmss.csv. Exceptions are logged to the file destination only.
        /// </summary>
        public void WriteErrorLog(Test test)
        {
            try
            {
                if (_settings == null || !_settings.LogTestErrorsToCsv) { return; }

                if (!Directory.Exists(_settings.Path))
                {
                    Logger.Log(LogLevels.Error, $"Traceability data export not possible. Directory '{_settings.Path}' not found.", LogDestination.File);
                }

                var fileName = Path.Combine(_settings.Path, $"{"ErrorLog"}_{DateTime.UtcNow:yyyyMMddHHmmss}.csv");
                // Drops Ok, untestable and duplicate clips, then keeps only the first clip for
                // each address. If nothing is left, the check below exits before any file is
                // written.
                var clips = test.Board.Clips.Where(c => c.TestState != ClipTestState.Ok && c.TestState != ClipTestState.UntestableClip && c.TestState != ClipTestState.DuplicateClip).GroupBy(c => c.Address).Select(g => g.First()).ToList();

                if (!clips.Any()) return;
                var csvBuilder = new StringBuilder();
                csvBuilder.AppendLine("KSK;Board;LED;ErrorText;CreateTime;ProcessTime;ErrorCode");

                foreach (var clip in clips)
                {
                    // ErrorText is the ClipTestState name and ErrorCode is its numeric value.
                    // CreateTime is the current UTC time, taken again for each row.
                    csvBuilder.AppendLine($"{test.KSK.Name};{test.Board.Title};{clip.LED};{clip.TestState};{DateTime.UtcNow};{test.FinishTime};{(int)clip.TestState}");
                }
                File.WriteAllText(fileName, csvBuilder.ToString());
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.File);
            }
        }

        /// <summary>
        /// Every path returns a Variant object, never null. Non-series test types get an empty
        /// Variant.
        /// </summary>
        public Variant GetVariant(string clientId, string variantName, string kskType, TestType testType)
        {
            if (testType != TestType.SeriesCliptest)
            {
                // Get variant of rework kind is not supported
                return new Variant();
            }
            // A backend hit is returned directly. On a miss, a client whose workplace has scanned
            // modules gets an empty Variant with no warning; any other client gets a warning that
            // is logged and raised through ErrorOccured.
            var variant = _backend.GetVariant(variantName);

            if (variant != null)
            {
                return variant;
            }

            var wph = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

            if (wph?.ScanContainer != null && wph.ScanContainer.Modules.Any())
            {
                return new Variant();
            }
            var error = $"Variant={variantName} not found in backend";
            Logger.Log(LogLevels.Warn, error, LogDestination.Default);
            OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, error));
            return new Variant();
        }

        /// <summary>
        /// Returns the backend's list as it is. When it is null or empty, a warning is logged and
        /// raised, and that same null or empty value is still returned.
        /// </summary>
        public IEnumerable<Variant> GetVariants(string clientId)
        {
            var variants = _backend.GetVariants();

            if (variants != null && variants.Any())
            {
                return variants;
            }
            Logger.Log(LogLevels.Warn, "No Variants available", LogDestination.Default);
            OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, "No Variants available"));
            return variants;
        }

        /// <summary>
        /// Routes the response to the first handler whose client id matches. Responses for unknown
        /// clients are logged and dropped.
        /// </summary>
        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            var wph = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(response.ClientId));

            if (wph == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for client {response.ClientId}", LogDestination.Default);
                return;
            }

            wph.ActionResponseReceived(response);
        }

        public bool CanTestBeFinished(Test test)
        {
            return true;
        }

        /// <summary>
        /// An explicit interface implementation that returns default(T) for every value type
        /// requested.
        /// </summary>
        T IProductionServer.GetValue<T>(BackendValueTypes type)
        {
            return default;
        }

        /// <summary>
        /// Stores the operator name on the client's handler. An empty id or an unknown client is
        /// ignored, and exceptions are logged.
        /// </summary>
        public void OperatorChanged(string clientId, string operatorName)
        {
            try
            {
                if (string.IsNullOrEmpty(clientId)) return;

                var wph = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

                if (wph == null)
                {
                    return;
                }
                wph.OperatorName = operatorName;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Default);
            }
        }
        #endregion Public
    }
}
