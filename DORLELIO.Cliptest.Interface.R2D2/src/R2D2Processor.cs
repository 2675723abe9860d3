/*
 * Acts as a pluggable production-server connector, exported through MEF, that keeps one
 * R2D2WorkplaceHandler per workplace in a shared list and relays those handlers' events to its own
 * subscribers. Init must run first, because it creates the handler list and stores the backend;
 * RegisterClient then adds handlers or updates existing ones. Scans enter through the public
 * HandleScanMessage, which can enforce scan order. Label scans are resolved through R2D2Access
 * with five-second timeouts before the handler's scan container receives them. GetClipsToTest
 * turns the collected modules into clip numbers through the backend, and test changes come back
 * through TestProcessor_TestChangedEvent as handler updates. Settings are read from a file, edited
 * through a lazily created view model and written back.
 */
namespace DORLELIO.Cliptest.Interface.R2D2
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using LORLEDOR.R2D2;
    using DORLELIO.Cliptest.Base.ClientSettings;
    using DORLELIO.Cliptest.Base.DataTypes;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.DataTypes.Messages;
    using DORLELIO.Cliptest.Base.DataTypes.Receiver;
    using DORLELIO.Cliptest.Base.Events;
    using DORLELIO.Cliptest.Base.Interfaces;
    using DORLELIO.Cliptest.Base.Misc;
    using DORLELIO.Cliptest.Base.XMLExport;
    using DORLELIO.Cliptest.Interface.R2D2.SettingsControl;
    using DORLELIO.Cliptest.Interfaces;
    using DORLELIO.Library.Settings;

    /// <summary>
    /// MEF exposes this class to hosts under the IProductionServer contract, so callers obtain it
    /// through that interface rather than by its concrete type.
    /// </summary>
    [Export(typeof(IProductionServer))]
    public class R2D2Processor : IProductionServer, IDisposable
    {
        #region vars
        /// <summary>
        /// Backend used for clip, module, variant and clip-log queries. Init and
        /// CheckSettingsChanged replace it, and Dispose sets it to null.
        /// </summary>
        private IBackend _backend;
        private bool _disposed;

        /// <summary>
        /// Holds at most one handler per workplace when handlers are added through RegisterClient,
        /// which updates an existing workplace instead of adding a second one. The list is null
        /// until Init creates it and again after Dispose. Lookups use either Workplace or ClientId
        /// with FirstOrDefault.
        /// </summary>
        private List<R2D2WorkplaceHandler> _workplaceHandlers;
        #endregion

        #region properties
        public string Name
        {
            get
            {
                return "R2D2";
            }
        }

        /// <summary>
        /// Not cached: every read runs a full TestConnection, so it can block the caller for up to
        /// five seconds.
        /// </summary>
        public bool IsConnected
        {
            get
            {               
                string err;
                return TestConnection(out err);
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Raised both for requests this class builds from a handler's ReadyStartTest and for
        /// TestStart events that handlers raise themselves.
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;
        private void OnTestStart(ProductionInterfaceRequestEventArgs e)
        {
            TestStart?.Invoke(this, e);
        }
        #endregion

        #region settings
        /// <summary>
        /// Only a file name. LoadSettings and the parameterless SaveSettings prepend the product
        /// and service folders to it.
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Interface.R2D2.settings";
        /// <summary>
        /// Replaced on every LoadSettings and SaveSettings. New handlers receive it in
        /// RegisterClient, and CheckSettingsChanged pushes it to existing handlers. TestConnection
        /// and the label lookups read its SimulationEnabled flag.
        /// </summary>
        private Settings _settings;
        #endregion

        #region UI
        private SettingsViewModel _viewModel;
        /// <summary>
        /// Creates the view model on first use and subscribes it once. UiElement fills the same
        /// _viewModel field, so both paths share one instance and one SettingsChanged subscription.
        /// </summary>
        private SettingsViewModel ViewModel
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

        private object _uiControl;
        /// <summary>
        /// Builds the settings view only once, binds it to the shared view model, gives the view
        /// model a reference back to it, and returns the same cached object on later reads.
        /// </summary>
        public object UiElement
        {
            get
            {
                if(_viewModel == null)
                {
                    _viewModel = new SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                }
                if (_uiControl != null)
                {
                    return _uiControl;
                }
                var view = new SettingsView { DataContext = _viewModel };
                _viewModel.View = view;
                _uiControl = view;
                return _uiControl;
            }
        }

        /// <summary>
        /// Re-raises a settings change from the view model as this processor's own SettingsChanged
        /// event.
        /// </summary>
        private void _viewModel_SettingsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(e);
        }
        #endregion

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;

        public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;
        /// <summary>
        /// Starts as true, so a first report of "connected" is swallowed and only changes of state
        /// reach subscribers.
        /// </summary>
        private bool _connectionChangedIsConnected = true;
        /// <summary>
        /// One flag is shared by all handlers, so events are removed as duplicates across
        /// workplaces. Example: handler A reports false (raised), handler B then reports false
        /// (suppressed), then A reports true (raised).
        /// </summary>
        protected void OnConnectionEstablishedChanged(ProductionInterfaceStateEventArgs args)
        {
            if(_connectionChangedIsConnected == args.ConnectionEstablished)
            {
                return;
            }
            _connectionChangedIsConnected = args.ConnectionEstablished;
            ConnectionEstablishedChanged?.Invoke(this, args);
        }

        public event EventHandler<EventArgs> SettingsChanged;

        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;

        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;
        protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
        {
            RequestAction?.Invoke(this, e);
        }

        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            ErrorOccured?.Invoke(this,e);
        }

        protected void OnSettingsChanged(EventArgs e)
        {
            SettingsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Unsubscribes every handler's events before disposing it, so nothing is forwarded from a
        /// handler that is being torn down. The _disposed flag turns repeated calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _backend = null;

                    foreach (R2D2WorkplaceHandler workplaceHandler in _workplaceHandlers)
                    {
                        workplaceHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                        workplaceHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                        workplaceHandler.TestStart -= WorkplaceHandler_TestStart;
                        workplaceHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                        workplaceHandler.RequestAction -= WorkplaceHandler_RequestAction;
                        workplaceHandler.Dispose();
                    }
                    _workplaceHandlers?.Clear();
                    _workplaceHandlers = null;
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Runs the managed cleanup and tells the runtime that no finalization is needed for this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Finds the handler by workplace. An unknown workplace or a missing scan container gives
        /// an empty list. With no scanned modules, the query goes to the backend by ksk, board and
        /// workplace. Otherwise the module data drives a mapping check and then the clip lookup.
        /// Every failure path logs, raises ErrorOccured with the handler's ClientId, and returns an
        /// empty list rather than null.
        /// </summary>
        public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
        {
            var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler?.ScanContainer == null)
            {
                return new List<int>();
            }

            // No modules were scanned, so the board/ksk path is used and its result is returned
            // unchecked.
            if (!workplaceHandler.ScanContainer.Modules.Any())
            {
                return _backend.GetClipsToTest(ksk, board, workplace, filterClipsByWorkplace);
            }

            // prüfe Baugruppen
            var nobomappings = _backend.CheckModules(workplaceHandler.ScanContainer.Modules.Select(scan => scan.Data).ToList());
            // CheckModules returns the modules that have no mapping, and null means the check
            // itself failed. The error text joins the module objects with spaces.
            if (nobomappings == null)
            {
                var message = "Error during checking the modules='" + string.Join(" ", workplaceHandler.ScanContainer.Modules)+ "'";
                Logger.Log(LogLevels.Error, message);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, message));
                return new List<int>();
            }
           
            // Even one unmapped module blocks the whole request. Example: modules M1, M2 with M2
            // unmapped gives "No mappings found for modules='M2'" and an empty list.
            if (nobomappings.Any())
            {
                var message = "No mappings found for modules='" + string.Join(" ", nobomappings) + "'";
                Logger.Log(LogLevels.Error, message);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, message));
                return new List<int>();
            }

            // ToList materializes the backend result once, so the null and empty checks below and
            // the return all see the same sequence.
            var clips = _backend.GetClipsToTest(workplaceHandler.ScanContainer.Modules.Select(scan => scan.Data).ToList())?.ToList();

            if (clips == null || !clips.Any())
            {
                var message = "No test data found for modules=" + string.Join(" ", workplaceHandler.ScanContainer.Modules);
                Logger.Log(LogLevels.Error, message);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, message));
                return new List<int>();
            }

            return clips;
        }

        public XElement GetInfo()
        {
            XElement info = new XElement("ProductionServerInterface");

            // The State element only calls TestConnection when a backend is set, because &&
            // short-circuits. If any step throws, the elements added so far are still returned.
            try
            {
                // State
                info.Add(new XElement("State", $"{_backend != null && TestConnection(out var _)}"));

                // Name
                info.Add(new XElement("Name", Name ?? ""));

                // Handling Workplaces
                info.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace))));

                // Assembly Name
                var assembly = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                // Reads the name and version of the assembly containing this class, not of the
                // host process.
                info.Add(new XElement("AssemblyName", assembly.Name));

                // Assembly Version
                info.Add(new XElement("AssemblyVersion", assembly.Version));
            }
            catch(Exception ex)
            {
                // Errors are logged to file only and are not raised as ErrorOccured. The caller
                // receives the partly filled element.
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
            }
            return info;

        }

        /// <summary>
        /// Status comes from IsConnected, so this can block for up to five seconds. Workplaces are
        /// joined with "|", for example "W1|W2". On any exception, Status is forced to false and
        /// the exception text is added as an ErrorMessage detail, keeping any details already
        /// added.
        /// </summary>
        public StatusMessage GetStatus()
        {
            StatusMessage status = new StatusMessage
            {
                Name = Name,
                Description = StatusMessageDescriptions.Running
            };
            try
            {
                // Connection-State
                status.Status = IsConnected;

                // Handling Workplaces
                status.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.Workplaces, Value = string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace)) ?? ""});

                // Adds one custom detail per handler and printing bookmark. Example: bookmark B on
                // workplace W1 gives the key "[BW1]", and its value is "[B]" with the bookmark
                // replaced from that handler's scan container.
                foreach (R2D2WorkplaceHandler wph in _workplaceHandlers)
                {
                    var bookmarks = PrintingBookmarksMethods.GetClientScanContainerBookmarks();
                    foreach (PrintingBookmarks bookmark in bookmarks)
                    {
                        status.CustomDetails.Add(new CustomDetail($"[{bookmark}{wph.Workplace}]", Helper.ReplacePrintingBookmarks($"[{bookmark}]", wph.ScanContainer)));
                    }
                }

                return status;
            }
            catch(Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
                status.Status = false;
                status.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ErrorMessage, Value = $"{e}" });
                return status;
            }
        }

        /// <summary>
        /// Only LabelEt scans get extra handling. The label is stored, its counter is fetched, the
        /// scan is refused at a count of 3 or more, and the data is then swapped for the label's
        /// part id. A refusal returns true without passing the scan to the container. A timeout or
        /// exception returns false; any other scan goes straight to the container.
        /// </summary>
        private async Task<bool> HandleScanMessage(R2D2WorkplaceHandler workplaceHandler, ScannerMessage scanMessage)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Scan received: {scanMessage?.Data} of type {scanMessage?.MessageType}");

                // The null-conditional lets a null message reach the container call below, where
                // it would throw and land in the catch, giving false.
                if (scanMessage?.MessageType == ScannerMessageType.LabelEt)
                {
                    workplaceHandler.LabelEt = scanMessage.Data;
                    Logger.Log(LogLevels.Info, "Call function getLabelETCounter with parameter " + workplaceHandler.LabelEt);

                    // The outer task runs the inner task and waits up to five seconds for it, and
                    // awaiting it yields whether the inner task finished. After a timeout the
                    // inner task keeps running and may still set LabelCount later. If
                    // getLabelETCounter throws, Wait rethrows it, and the catch turns it into
                    // false. In simulation mode the count is fixed at 2.
                    var countResult = await Task.Factory.StartNew(() => Task.Factory.StartNew(() =>
                    {
                        workplaceHandler.LabelCount = (_settings.SimulationEnabled ? 2 : R2D2Access.Instance.getLabelETCounter(workplaceHandler.LabelEt));
                    }).Wait(TimeSpan.FromSeconds(5)));

                    if (!countResult)
                    {
                        string taskError = "getLabelETCounter timed out";
                        Logger.Log(LogLevels.Warn, taskError, LogDestination.File);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, taskError));
                        return false;
                    }

                    Logger.Log(LogLevels.Info, $"Function getLabelETCounter returned: {workplaceHandler.LabelCount}");

                    // Counts of 0 to 2 continue and 3 or more are refused. The simulated count of
                    // 2 therefore always passes.
                    if (workplaceHandler.LabelCount >= 3)
                    {
                        string taskError = $"Scan {workplaceHandler.LabelEt} on workplace {workplaceHandler.ClientId} refused. Counter {workplaceHandler.LabelCount} too high.";
                        Logger.Log(LogLevels.Warn, taskError);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, taskError));
                        return true;
                    }

                    Logger.Log(LogLevels.Info, "Call Function getLabelPartId with parameter " + workplaceHandler.LabelEt);
                    // The closure assigns this local from the pool thread. In simulation mode the
                    // label itself is used as the part id.
                    string labelPartId = string.Empty;
                    var labelResult = await Task.Factory.StartNew(() => Task.Factory.StartNew(() =>
                    {
                        labelPartId = _settings.SimulationEnabled ? workplaceHandler.LabelEt : R2D2Access.Instance.getLabelPartId(workplaceHandler.LabelEt);
                    }).Wait(TimeSpan.FromSeconds(5)));

                    if (!labelResult)
                    {
                        string taskError = "getLabelPartId timed out";
                        Logger.Log(LogLevels.Warn, taskError, LogDestination.File);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, taskError));
                        return false;
                    }

                    Logger.Log(LogLevels.Info, "Function getLabelPartId returned: " + labelPartId);
                    // Changes the caller's message object, so the container and anything that
                    // reads scanMessage afterwards see the part id instead of the label.
                    scanMessage.Data = labelPartId;
                }

                workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);
                return true;
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return false;
            }
        }

        /// <summary>
        /// Resolves the handler by workplace, then blocks on the async overload through .Result.
        /// Arguments are evaluated left to right, so GetNextScanInSequence runs after the scan was
        /// applied and reports the following expected scan.
        /// </summary>
        public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
        {
            try
            {                
                // Workplace matching uses string.Equals, which is exact and case-sensitive: "W1"
                // does not match "w1".
                var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));

                if (workplaceHandler?.ScanContainer == null)
                {
                    return new ReturnContainer(ResultCode.Error, "Workplace " + workplace + " unknown");
                }

                if (scanMessage == null)
                {
                    Logger.Log(LogLevels.Error, "Scan message is null.");
                    return new ReturnContainer(ResultCode.Error, "Scan message is null");
                }

                // Without the order check, any scan type is accepted at any point in the sequence.
                if (!checkScanOrder)
                {
                    return new ReturnContainer(HandleScanMessage( workplaceHandler, scanMessage).Result ? ResultCode.Ok : ResultCode.Error, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
                }

                // Check, ob die Scans in der richtigen Reihenfolge kommen, ansonsten nicht zulassen 
                // das soll Fehleingaben verhindern
                var expectedScannedMessage = workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage);
                // The order check asks for the expected scan before applying anything. On a
                // mismatch nothing is processed, and the expected scan is returned so the client
                // can prompt for it.
                if (expectedScannedMessage.Id != scanMessage.MessageSettingId)
                {
                    return new ReturnContainer(ResultCode.Error, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {expectedScannedMessage.MessageType}", expectedScannedMessage);
                }

                return new ReturnContainer(HandleScanMessage(workplaceHandler, scanMessage).Result ? ResultCode.Ok : ResultCode.Error, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return new ReturnContainer(ResultCode.Error, $"{ex}");
            }
        }

        /// <summary>
        /// Discards any existing handler list without disposing its handlers, so calling Init again
        /// loses registered clients. It returns true in every case, and error stays empty because
        /// LoadSettings only ever sets it to empty.
        /// </summary>
        public bool Init(IBackend backend, out string error)
        {
            error = string.Empty;
            LoadSettings(out error);
            _workplaceHandlers = new List<R2D2WorkplaceHandler>();

            _backend = backend;
            return true;
        }

        /// <summary>
        /// Replaces the backend, reloads the settings file and pushes the new settings to every
        /// registered handler. The load error is ignored.
        /// </summary>
        public void CheckSettingsChanged(IBackend backend)
        {
            _backend = backend;
            LoadSettings(out string error);

            foreach (R2D2WorkplaceHandler workplaceHandler in _workplaceHandlers)
            {
                workplaceHandler.ApplyInterfaceSettings(_settings);
            }
        }

        public void UnregisterAllClients()
        {
            // The client ids are copied first because UnregisterClient removes entries from the
            // list being read. A repeated id simply finds nothing on its second call.
            var clientIds = _workplaceHandlers.Select(wph => wph.ClientId).ToList();
            foreach (string clientId in clientIds)
            {
                UnregisterClient(clientId);
            }
        }

        /// <summary>
        /// Only resets the scan container of the workplace's handler. The container may be null,
        /// which the null-conditional tolerates.
        /// </summary>
        public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
        {
            var workplaceHandler = _workplaceHandlers?.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if(workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + workplace );
                return;
            }

            workplaceHandler.ScanContainer?.Reset(true);
        }

        /// <summary>
        /// A null clientId or settings returns before the try, so no duration is logged. Handlers
        /// are keyed by workplace: if a second client registers the same workplace, the existing
        /// handler only gets new settings and keeps its original ClientId.
        /// </summary>
        public void RegisterClient(string clientId, ClientSettings settings)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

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
                R2D2WorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(settings.Processing.Workplace));

                if (workplaceHandler != null)
                {
                    workplaceHandler.UpdateSettings(settings);
                    return;
                }

                // Every event subscribed here is removed again in UnregisterClient and Dispose.
                // Any new subscription must be added to both places.
                workplaceHandler = new R2D2WorkplaceHandler(clientId, settings, _settings);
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
                Logger.Log(LogLevels.Debug, $"{nameof(R2D2Processor)}.{nameof(RegisterClient)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// A null test returns false, and live-mode tests are skipped with true. Idle or Error
        /// moves the handler to Idle, and any other status is forwarded as an update. Only an
        /// unknown workplace or a null test gives false.
        /// </summary>
        private bool UpdateProcessStatus(Test test)
        {
            if (test == null)
            {
                Logger.Log(LogLevels.Error, "Test is null in UpdateProcessStatus");
                return false;
            }

            if (test.LiveMode)
            {
                return true;
            }

            Stopwatch sw = new Stopwatch();
            sw.Start();

            try
            {
                R2D2WorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));
                if(workplaceHandler == null)
                {
                    Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + test.Workplace);
                    return false;
                }

                if (test.Status == TestStatus.Idle || test.Status == TestStatus.Error)
                {
                    if (workplaceHandler.State != ProcessStates.Idle)
                    {
                        // to avoid permanent resets of the R2D2 status call it only one time
                        workplaceHandler.State = ProcessStates.Idle;
                    }
                    return true;
                }

                // Passes the whole test to the handler wrapped in a ProductionServerUpdate. How
                // the handler reacts is up to its Update method.
                workplaceHandler.Update(new ProductionServerUpdate(test));

                return true;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(R2D2Processor)}.{nameof(UpdateProcessStatus)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// This is true if any enabled printing event matches the test. None in a setting acts as a
        /// wildcard for that field. For example, Status=All, Result=IO, Type=All matches
        /// every passed test of any status and type.
        /// </summary>
        public static bool CheckSendFeedbackToR2D2(Test test, WorkplaceHandler workplaceHandler)
        {
            // Compares each Test enum with its Eventing counterpart by underlying integer, so the
            // two enum types must keep matching numeric values. With no enabled printing events
            // the result is false.
            return workplaceHandler.Settings.PrintingEvents.Where(ps => ps.IsEnabled).Any(printerSetting => (printerSetting.Status == EventingTestStatus.All ||
                                                                                                      (int)test.Status == (int)printerSetting.Status) &&
                                                                                                     (printerSetting.Result == EventingTestResult.ALL ||
                                                                                                      (int)test.Result == (int)printerSetting.Result) &&
                                                                                                     (printerSetting.Type == EventingTestType.All ||
                                                                                                      (int)test.Type == (int)printerSetting.Type));
        }

        /// <summary>
        /// Turns a handler's ready signal into a TestStart request built from its scan container.
        /// It is ignored when the sender is not an R2D2WorkplaceHandler.
        /// </summary>
        private void WorkplaceHandler_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            R2D2WorkplaceHandler workplaceHandler = sender as R2D2WorkplaceHandler;
            if(workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler not found.");
                return;
            }

            // The stored label is added as a custom scan, used both as its name and as its value,
            // so the test start carries the label that was scanned.
            if (!string.IsNullOrEmpty(workplaceHandler.LabelEt))
            {
                e.CustomScans.Add(new Scan(workplaceHandler.LabelEt, workplaceHandler.LabelEt));
            }
            else
            {
                Logger.Log(LogLevels.Info, "No LabelEt found for workplace " + workplaceHandler.Workplace);
            }
            ProductionInterfaceRequest request = new ProductionInterfaceRequest(workplaceHandler.Workplace, 
                                                                                workplaceHandler.ScanContainer.OrderNumber, 
                                                                                workplaceHandler.ScanContainer.Board, 
                                                                                workplaceHandler.ScanContainer.OrderNumber, 
                                                                                workplaceHandler.ScanContainer.TestType);

            // StartEmptyTestAfterCliptest comes from the handler's own client settings, not from
            // this interface's settings file.
            OnTestStart(new ProductionInterfaceRequestEventArgs(request, 
                                                                workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest,
                                                                e.SequenceId,
                                                                e.CustomScans));
        }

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
        /// Goes through OnConnectionEstablishedChanged, so repeated states from handlers are
        /// filtered out.
        /// </summary>
        private void WorkplaceHandler_ConnectionEstablishedChanged(object sender, ProductionInterfaceStateEventArgs e)
        {
            OnConnectionEstablishedChanged(e);
        }

        /// <summary>
        /// Reports success without changing any state.
        /// </summary>
        public bool ResetProcessStatus(string workplace, TestType type, string board)
        {
            return true;
        }

        public bool SendAnonymousObject(DataContainer data)
        {
            return true;
        }

        /// <summary>
        /// Measures and logs the duration in finally, including the early return for a null test. A
        /// false result from UpdateProcessStatus is logged but not raised as an event.
        /// </summary>
        public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            try
            {
                if (e.Test == null)
                {
                    Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null");
                    return;
                }

                Test test = e.Test;


                if (!UpdateProcessStatus(test))
                {
                    Logger.Log(LogLevels.Error, "Error updating process status for workplace=" + test.Workplace);
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(R2D2Processor)}.{nameof(TestProcessor_TestChangedEvent)} - Duration: {sw.Elapsed}");
            }
        }

        public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Null ids are ignored. Every handler with a matching ClientId is unsubscribed, removed
        /// and disposed, so one client that owns several workplaces loses all of them.
        /// </summary>
        public void UnregisterClient(string clientId)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            try
            {
                if (clientId == null)
                {
                    return;
                }

                // ToList snapshots the matches so that Remove inside the loop does not break the
                // enumeration. Handlers removed here are disposed here, because Dispose only walks
                // the handlers still in the list.
                var list = _workplaceHandlers.Where(wph => wph.ClientId.Equals(clientId)).ToList();
                foreach (R2D2WorkplaceHandler workplaceHandler in list)
                {
                    workplaceHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                    workplaceHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                    workplaceHandler.TestStart -= WorkplaceHandler_TestStart;
                    workplaceHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                    workplaceHandler.RequestAction -= WorkplaceHandler_RequestAction;
                    _workplaceHandlers.Remove(workplaceHandler);
                    workplaceHandler.Dispose();
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(R2D2Processor)}.{nameof(UnregisterClient)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Reads the file again and refreshes the view model. The ViewModel property creates the
        /// view model first if no UI has asked for it yet.
        /// </summary>
        public void UpdateSettings()
        {
            LoadSettings(out string _);
            ViewModel.Update(_settings);
        }

        /// <summary>
        /// Wraps the test in an ExportTest before handing it to the backend.
        /// </summary>
        public void WriteClipLog(Test test)
        {
            _backend.WriteClipLog(new ExportTest(test));
        }

        public void WriteClipsToTest(ExportTest exportTest)
        {
        }

        public void WriteErrorLog(Test test)
        {
        }

        /// <summary>
        /// Only assembly tests query the backend, and other types get an empty Variant. A missing
        /// variant logs a warning, raises ErrorOccured and returns a new empty Variant, so this
        /// method never returns null.
        /// </summary>
        public Variant GetVariant(string clientId, string variantName, string kskType, TestType testType)
        {
            Variant variant = new Variant();

            if (testType != TestType.Assembly)
            {
                return variant;
            }

            variant = _backend.GetVariant(variantName);

            if (variant != null)
            {
                return variant;
            }

            var message = "Variant=" + variantName + " not found in backend";
            Logger.Log(LogLevels.Warn, message);
            OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, message));


            return new Variant();
        }

        /// <summary>
        /// Unlike GetVariant, this returns the backend result unchanged even when it is null or
        /// empty, after logging a warning and raising ErrorOccured.
        /// </summary>
        public IEnumerable<Variant> GetVariants(string clientId)
        {
            var variant = _backend.GetVariants();

            if (variant != null && variant.Any())
            {
                return variant;
            }

            Logger.Log(LogLevels.Warn, "No Variants available");
            OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, "No Variants available"));

            return variant;
        }

        /// <summary>
        /// Looks the handler up by ClientId, unlike the workplace-based lookups, and applies only
        /// the scanner message configuration to its scan container.
        /// </summary>
        public bool SetClientSettings(string clientId, ClientSettings settings)
        {
            R2D2WorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

            if (workplaceHandler == null)
            {
                var msg = "WorkplaceHandler not found for clientId " + clientId;
                Logger.Log(LogLevels.Error, msg);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Error, msg));
                return false;
            }

            workplaceHandler.ScanContainer.UpdateConfiguration(settings.ScannerMessageConfiguration);

            return true;
        }

        /// <summary>
        /// Routes the response to the handler owning response.ClientId. An unknown client is only
        /// logged.
        /// </summary>
        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(response.ClientId));

            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler not found for client " + response.ClientId);
                return;
            }

            workplaceHandler.ActionResponseReceived(response);
        }

        public bool CanTestBeFinished(Test test)
        {
            return true;
        }

        /// <summary>
        /// Returns the type's default value, for example null for reference types and 0 for int.
        /// </summary>
        T IProductionServer.GetValue<T>(BackendValueTypes type)
        {
            return default(T);
        }

        /// <summary>
        /// Resets the scan container of the client's handler so a new session starts without
        /// earlier scans. Exceptions are logged, and the duration is logged in finally under the
        /// runtime type name.
        /// </summary>
        public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                if (clientId == null)
                {
                    return;
                }

                R2D2WorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

                if (workplaceHandler == null)
                {
                    return;
                }

                workplaceHandler.ScanContainer.Reset(true);
                return;
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{GetType().Name}.{nameof(RegisterSession)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Does nothing besides logging the call's duration.
        /// </summary>
        public void UnregisterSession(string clientId, ISessionProcessor session)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                return;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Debug, $"{GetType().Name}.{nameof(UnregisterSession)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Builds the full path under SettingsBase.DefaultFolder, with the same product and service
        /// folders that LoadSettings uses.
        /// </summary>
        public void SaveSettings()
        {
            var settingsFileName = Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
            SaveSettings(settingsFileName);
        }

        public void SaveSettings(string path)
        {
            try
            {
                // Takes the current values from the view model, creating it if needed, and makes
                // them the active settings before writing them.
                _settings = ViewModel.Save();
                var result = SettingsBase.Write(_settings, path);
                Logger.Log(LogLevels.Debug, $"Saved settings with result {result.Result}");
                // Write failures come back in the result, so they are logged here rather than
                // thrown.
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception);
                }
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        private void LoadSettings(out string error)
        {
            error = string.Empty;
            try
            {
                // This path is relative. SettingsBase.Read resolves it, and the existence check
                // below combines it with DefaultFolder.
                var settingsFileName = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
                var result = SettingsBase.Read<Settings>(settingsFileName);
                Logger.Log(LogLevels.Debug, $"Loaded settings with result {result.Result}");
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception);
                }
                // A read that yields no settings falls back to the defaults, so _settings is not
                // left null on this path.
                _settings = result.CurrentSettings ?? Settings.GetDefaults();

                // save initial version if no version directories are used and no settings file exists
                if (!SettingsBase.UseVersionDirectories && !File.Exists(Path.Combine(SettingsBase.DefaultFolder, settingsFileName)))
                {
                    // On first run, the initial file is written through SaveSettings, which takes
                    // its values from the view model and replaces _settings with them.
                    SaveSettings(settingsFileName);
                }
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                // If anything above throws, defaults from SettingsBase are used instead, and a
                // failure there is logged as well.
                _settings = SettingsBase.GetDefaults<Settings>(out Exception exxD);
                if (exxD != null)
                {
                    Logger.Log(LogLevels.Fatal, exxD);
                }
            }
        }

        /// <summary>
        /// Probes R2D2 by requesting a part id for a fixed test string on a pool thread and waits
        /// up to 5000 ms. On success, error holds the returned value, or "Simulated" in simulation
        /// mode, rather than an error text. An exception gives false with its text, and a timeout
        /// gives false with a timeout message.
        /// </summary>
        public bool TestConnection(out string error)
        {
            error = string.Empty;

            string taskError = string.Empty;
            bool success = false;
            var testConnResult = Task.Factory.StartNew(() =>
            {
                try
                {
                    // The closure writes taskError and success from the pool thread. After a
                    // timeout the task may still write them, but they are no longer read.
                    taskError = _settings.SimulationEnabled ? "Simulated" : R2D2Access.Instance.getLabelPartId("DORLELIOCliptestTestConnection");
                    success = true;
                }
                catch (Exception ex)
                {
                    success = false;
                    taskError = $"Connection failed.{ex}";
                }
            }).Wait(5000);
            if (testConnResult)
            {
                error = taskError;
                return success;
            }
            else
            {
                error = "Connection test timed out";
                return false;
            }
        }

        /// <summary>
        /// Stores the operator name on the handler owning the client id. An empty id or unknown
        /// client is ignored, and exceptions are only logged.
        /// </summary>
        public void OperatorChanged(string clientId, string operatorName)
        {
            try
            {
                if (string.IsNullOrEmpty(clientId))
                {
                    return;
                }

                R2D2WorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

                if (workplaceHandler == null)
                {
                    return;
                }

                workplaceHandler.OperatorName = operatorName;
                return;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return;
            }
        }
    }
}
