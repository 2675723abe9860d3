/*
 * Acts as a production-server plug-in that keeps one NonJitWorkplaceHandler per workplace and
 * turns each handler's ready-to-start signal into a request to the OPC UA server, parsing the
 * reply into head data for a clip test. Init must run first because it creates the handler list.
 * RegisterClient and UnregisterClient then grow and shrink that list, and the handlers' events are
 * re-raised as this object's events. Test status changes come back through
 * TestProcessor_TestChangedEvent and are pushed down to the matching handler. When two or more
 * group members are configured, workplaces form a series that shares one head-data instance.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using DORLELIO.UA.Facility.Client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using FacilityClient = DORLELIO.UA.Facility.Client.FacilityClient;

using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Entities;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.ClientSettings;
using System.ComponentModel.Composition;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Events;

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA
{
    /// <summary>
    /// The MEF Export attribute lets a composition container discover this class as an
    /// IProductionServer implementation.
    /// </summary>
    [Export(typeof(IProductionServer))]
    public class NonJITOpcUAProcessor : IProductionServer, IDisposable
    {
        /// <summary>
        /// Key of the custom detail that carries the program number; ParseDrarivexResponse writes it
        /// and GetClipsToTest reads it.
        /// </summary>
        public static string ThirdParameterIdentifier = "NonJitModule";

        /// <summary>
        /// Holds one handler per workplace. RegisterClient updates the existing handler instead of
        /// adding a second one for the same workplace. Lookups use FirstOrDefault with
        /// string.Equals, which is ordinal and case-sensitive, so "WP1" and "wp1" are different
        /// workplaces. Init creates the list and Dispose(true) sets it to null, so the processor
        /// can only be used between those two calls.
        /// </summary>
        private List<NonJitWorkplaceHandler> _workplaceHandlers;

        /// <summary>
        /// Combined with folder names in both SaveSettings and LoadSettings.
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Interface.NonJIT.OpcUA.settings";

        /// <summary>
        /// Interface-wide settings shared by every handler. CheckSettingsChanged, SaveSettings and
        /// UpdateSettings replace them, and StartTest, GetClipsToTest, TestConnection, GetInfo and
        /// GetStatus read them.
        /// </summary>
        private Settings _settings;

        /// <summary>
        /// Set by Init and again by CheckSettingsChanged. Only GetClipsToTest uses it.
        /// </summary>
        private IBackend _backend = null;

        /// <summary>
        /// Makes sure the Dispose body runs only once.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// The last connection state passed on to subscribers. It starts as true, so an initial
        /// "connected" report is suppressed and only a change to disconnected is passed on first.
        /// </summary>
        private bool _connectionChangedIsConnected = true;

        /// <summary>
        /// The most recent license details received through SendAnonymousObject, stored after they
        /// have been pushed to every handler.
        /// </summary>
        private LicenseDetailsMessage _licenseInformation;

        #region IProductionServer Members

        /// <summary>
        /// Reported as the name in both GetInfo and GetStatus.
        /// </summary>
        public string Name => "DRARIVEX NonJIT OpcUA";

        /// <summary>
        /// Performs no validation and always returns true with an empty error. It starts a fresh,
        /// empty handler list, so clients must be registered again after each Init.
        /// </summary>
        public bool Init(Settings settings, IBackend backend, out string error)
        {
            error = string.Empty;
            _backend = backend;
            _settings = settings;
            _workplaceHandlers = new List<NonJitWorkplaceHandler>();
            return true;
        }
        /// <summary>
        /// Load problems are only logged inside LoadSettings. The out error ends up as the empty
        /// string written by the other overload.
        /// </summary>
        public bool Init(IBackend backend, out string error)
        {
            _settings = LoadSettings(out error);
            return Init(_settings, backend, out error);
        }
        /// <summary>
        /// Re-reads the settings file and applies the new settings to every registered handler.
        /// Handlers that register later get the settings through their constructor.
        /// </summary>
        public void CheckSettingsChanged(IBackend backend)
        {
            _backend = backend;
            _settings = LoadSettings(out string error);
            foreach (NonJitWorkplaceHandler nonJitWorkplaceHandler in _workplaceHandlers)
            {
                nonJitWorkplaceHandler.ApplyInterfaceSettings(_settings);
            }
        }

        public void UnregisterAllClients()
        {
            // The client IDs are copied with ToList first, because UnregisterClient removes
            // entries from _workplaceHandlers and changing a List while enumerating it throws
            // InvalidOperationException. If several handlers share one client ID, the first call
            // removes all of them and the later calls find nothing.
            foreach (var clientId in _workplaceHandlers.Select(wph => wph.ClientId).ToList())
            {
                this.UnregisterClient(clientId);
            }
        }

        /// <summary>
        /// Each read opens and closes a new OPC UA connection through TestConnection, so it can
        /// block for up to five seconds.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return TestConnection(out _);
            }
        }

        #endregion

        #region UI

        /// <summary>
        /// Creates the view model on first use and subscribes to its SettingsChanged event once. It
        /// shares _viewModel with UiElement, so either member may be the one that creates it.
        /// </summary>
        private DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl.SettingsViewModel ViewModel
        {
            get
            {
                if (_viewModel != null)
                    return _viewModel;

                _viewModel = new DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl.SettingsViewModel();
                _viewModel.SettingsChanged += _viewModel_SettingsChanged;

                return _viewModel;
            }
        }
        private DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl.SettingsViewModel _viewModel = null;
        private object _uiControl = null;
        /// <summary>
        /// Builds the settings view once, with the view model as its DataContext and a
        /// back-reference from the view model to the view. Later reads return the same control.
        /// </summary>
        public object UiElement
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = new DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl.SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                }

                if (_uiControl == null)
                {
                    var userControl = new DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl.SettingsView()
                    {
                        DataContext = this._viewModel
                    };
                    _viewModel.View = userControl;

                    _uiControl = userControl;
                }

                return _uiControl;
            }
        }

        /// <summary>
        /// Re-raises the view model's event with this processor as the sender.
        /// </summary>
        private void _viewModel_SettingsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(e);
        }

        #endregion

        #region Events
        /// <summary>
        /// TestStart is raised in two ways: forwarded from a handler's TestStart, and by
        /// WorkplaceHandler_ReadyStartTest after StartTest has succeeded.
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;
        private void OnTestStart(ProductionInterfaceRequestEventArgs e)
        {
            TestStart?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;
        protected void OnTestStop(ProductionInterfaceRequestEventArgs e)
        {
            TestStop?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;
        protected void OnTestInProcess(ProductionInterfaceRequestEventArgs e)
        {
            TestInProcess?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;
        /// <summary>
        /// The last-state field is shared by all workplaces. For example, if handler A reports
        /// false the event fires; if handler B then also reports false it is suppressed; if A then
        /// reports true it fires again even though B is still disconnected.
        /// </summary>
        protected void OnConnectionEstablishedChanged(ProductionInterfaceStateEventArgs args)
        {
            if (_connectionChangedIsConnected == args.ConnectionEstablished)
                return;

            _connectionChangedIsConnected = args.ConnectionEstablished;

            ConnectionEstablishedChanged?.Invoke(this, args);
        }

        public event EventHandler<EventArgs> SettingsChanged;
        protected void OnSettingsChanged(EventArgs e)
        {
            this.SettingsChanged?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;
        /// <summary>
        /// Carries errors forwarded from handlers as well as errors detected in this class.
        /// </summary>
        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            ErrorOccured?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;
        protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
        {
            this.RequestAction?.Invoke(this, e);
        }
        #endregion

        /// <summary>
        /// Builds a diagnostic XML element. If any step throws, the exception is logged and the
        /// element is returned with only the children added so far. Filling the State child runs a
        /// live connection test, which can take up to five seconds.
        /// </summary>
        public XElement GetInfo()
        {
            var elem = new XElement(@"ProductionServerInterface");
            try
            {
                elem.Add(new XElement(@"State", $"{this.TestConnection(out _)}"));
                elem.Add(new XElement(@"Name", Name ?? ""));

                // Only the first two connection parts are written as they are. The third part is
                // passed through Helper.Encrypt first, and GetStatus leaves it out entirely.
                var connInfo = NonJitWorkplaceHandler.GetConnectionInfo(_settings.ConnectionString, _settings.SimulateCommunication);
                elem.Add(new XElement(@"Endpoint", $"{connInfo[0]};{connInfo[1]};{Helper.Encrypt(connInfo[2])}"));
                // Workplaces are joined with "|"; for example, handlers for WP1 and WP2 give
                // "WP1|WP2".
                elem.Add(new XElement(@"Workplaces", string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace))));


                var assembly = Assembly.GetExecutingAssembly().GetName();
                elem.Add(new XElement("AssemblyName", assembly.Name));
                elem.Add(new XElement("AssemblyVersion", assembly.Version));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.ProductionInterface);
            }

            return elem;
        }

        /// <summary>
        /// Exceptions raised inside the try are not thrown to the caller. They set Status to false
        /// and add the exception text as a status detail, keeping any details added before the
        /// failure.
        /// </summary>
        public StatusMessage GetStatus()
        {
            var healthResult = new StatusMessage()
            {
                Name = this.Name,
                Description = StatusMessageDescriptions.ProductionInterface
            };
            try
            {
                healthResult.Status = this.IsConnected;
                var connInfo = NonJitWorkplaceHandler.GetConnectionInfo(_settings.ConnectionString, _settings.SimulateCommunication);
                healthResult.StatusDetails.Add(new StatusDetail(StatusDetailKeys.ProductionInterfaceConnectionString, $"{connInfo[0]};{connInfo[1]};") { Description = "Opc Ua Connection" });
                healthResult.StatusDetails.Add(new StatusDetail() { Key = StatusDetailKeys.Description, Value = string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace)) ?? "" });

                // Adds one custom detail per handler and client-scan bookmark. For a bookmark "X"
                // and workplace "WP1", the key is "[XWP1]" and the value is "[X]" filled in from
                // that handler's scan container.
                foreach (var workplaceHandler in _workplaceHandlers)
                {
                    //Add custom details
                    foreach (var clientScanBookmark in PrintingBookmarksMethods.GetClientScanContainerBookmarks())
                    {
                        healthResult.CustomDetails.Add(new CustomDetail($"[{clientScanBookmark}{workplaceHandler.Workplace}]", Helper.ReplacePrintingBookmarks($"[{clientScanBookmark}]", workplaceHandler.ScanContainer)));
                    }
                }

                return healthResult;
            }
            catch (Exception ex)
            {
                healthResult.Status = false;
                healthResult.StatusDetails.Add(new StatusDetail() { Key = StatusDetailKeys.Exception, Value = $"{ex}" });
                return healthResult;
            }
        }

        /// <summary>
        /// Applies a scanner message to the scan container of the named workplace. When
        /// checkScanOrder is true, the scan is accepted only if its MessageSettingId equals the Id
        /// of the scan the container expects next. On success, the result carries the scan expected
        /// after this one. Any exception is logged as Fatal and returned as InternalError with the
        /// exception text.
        /// </summary>
        public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
        {
            try
            {
                var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
                // Treats a workplace with no handler and a handler with no scan container as the
                // same unknown-workplace error.
                if (workplaceHandler?.ScanContainer == null)
                {
                    return new ReturnContainer(ResultCode.InternalError, $"Workplace {workplace} unknown");
                }

                if (scanMessage == null)
                {
                    Logger.Log(LogLevels.Error, "Scan message is null.", LogDestination.ProductionInterface);
                    return new ReturnContainer(ResultCode.InternalError, "Scan message is null");
                }

                if (!checkScanOrder)
                {
                    workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);
                    return new ReturnContainer(ResultCode.Success, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
                }
                // The expected scan is checked before HandleScannerMessage runs, so a scan out of
                // order leaves the container unchanged and returns the expected scan as its
                // payload.
                var nextScan = workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage);
                if (nextScan.Id != scanMessage.MessageSettingId)
                {
                    return new ReturnContainer(ResultCode.InternalError, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {nextScan.MessageType}", nextScan);
                }
                workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);

                return new ReturnContainer(ResultCode.Success, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e, LogDestination.ProductionInterface);
                return new ReturnContainer(ResultCode.InternalError, $"{e}");
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose with optional deregistration of events
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // All five event subscriptions are removed before each handler is disposed, so
                    // a disposed handler can no longer call back into this processor. The list is
                    // then cleared and set to null, so the processor is finished after disposal.
                    foreach (var workplaceHandler in _workplaceHandlers)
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

        public void Dispose()
        {
            Dispose(true);
            // Standard dispose pattern: because the resources have already been released, the
            // runtime does not need to finalize this object.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Returns the clip numbers for the workplace's current test, or an empty array after
        /// logging and raising ErrorOccured. Without UseProgramNumber, the backend resolves the
        /// clips from the order variant. With it, the program number that ParseDrarivexResponse
        /// stored in the request is checked against the backend's module mappings and then used to
        /// look up the clips.
        /// </summary>
        public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
        {
            var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler == null)
            {
                string errorMsg = $"Head information not found for workplace {workplace} - option {nameof(this._settings.UseProgramNumber)} is enabled.";
                Logger.Log(LogLevels.Error, errorMsg, LogDestination.ProductionInterface);
                // The handler is null on this path, so the error event carries a null client ID.
                this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler?.ClientId, DateTime.Now, LogLevels.Error, errorMsg));
                return Array.Empty<int>();
            }

            if (this._settings.UseProgramNumber == false)
            {
                // The order variant from the head request takes priority over the ksk argument.
                // For example, a request variant of "" and a ksk of "K1" send "K1". A request that
                // UpdateProcessStatus has already cleared to null also falls back to ksk.
                var orderVariant = string.IsNullOrEmpty(workplaceHandler.Request?.OrderVariant) ? ksk : workplaceHandler.Request?.OrderVariant;
                // If no backend was supplied, the result is null rather than an empty sequence.
                return _backend?.GetClipsToTest(orderVariant, board, workplace, filterClipsByWorkplace);
            }

            // Only the first custom detail with the NonJitModule key is used.
            var programNumber = workplaceHandler.Request.CustomDetails.FirstOrDefault((cd) => cd.Key == ThirdParameterIdentifier);
            if (programNumber == null)
            {
                var msg = $"Program number not found for workplace {workplace} - option {nameof(this._settings.UseProgramNumber)} is enabled.";
                Logger.Log(LogLevels.Error, msg, LogDestination.ProductionInterface);
                this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, msg));
                return Array.Empty<int>();
            }

            // Exactly one module is checked and queried: the received program number.
            var modules = new List<string>() { programNumber.Value };
            var noMappingsFor = _backend.CheckModules(modules);
            // CheckModules returns the modules that have no mapping. Null means the check itself
            // failed, and a non-empty result lists unmapped modules; both cases stop with an empty
            // result.
            if (noMappingsFor == null)
            {
                var msg = $"Error during checking the modules='{string.Join(" ", modules)}'";
                Logger.Log(LogLevels.Error, msg, LogDestination.ProductionInterface);
                this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, msg));
                return Array.Empty<int>();
            }

            if (noMappingsFor.Any())
            {
                var msg = $"No mappings found for modules='{string.Join(" ", noMappingsFor)}'";
                Logger.Log(LogLevels.Error, msg, LogDestination.ProductionInterface);
                this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, msg));
                return Array.Empty<int>();
            }

            var clipsToTest = _backend.GetClipsToTest(modules)?.ToList();
            if (clipsToTest == null || !clipsToTest.Any())
            {
                var msg = $"No test data found for modules=" + string.Join(" ", modules);
                Logger.Log(LogLevels.Error, msg, LogDestination.ProductionInterface);
                this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, msg));
                return Array.Empty<int>();
            }
            return clipsToTest;
        }

        /// <summary>
        /// Resets only the scan container, with Reset(true); the handler's process state and
        /// request are left as they are. The null-conditional lookup allows this call after
        /// disposal.
        /// </summary>
        public void QuitHeadRequestNIO(string workplace, Cliptest.Base.DataTypes.Enums.ProductionInterfaceProcessStatus newStatus)
        {
            var workplaceHandler = this._workplaceHandlers?.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {workplace}", LogDestination.ProductionInterface);
                return;
            }
            workplaceHandler.ScanContainer?.Reset(true);
        }

        #region Backend Methods

        /// <summary>
        /// A null clientId or null settings returns before the try block, so these early exits do
        /// not log a duration. When the settings' workplace already has a handler, that handler
        /// receives the new settings, and this method does not replace it or change its event
        /// subscriptions.
        /// </summary>
        public void RegisterClient(string clientId, ClientSettings settings)
        {
            var sw = new Stopwatch();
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
                var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(settings.Processing.Workplace));
                if (workplaceHandler != null)
                {
                    workplaceHandler.UpdateSettings(settings);
                    return;
                }

                // The handler receives the client ID, the client settings and the interface-wide
                // settings. All five events are subscribed before it is added to the list, so it
                // is never listed without its forwarders.
                workplaceHandler = new NonJitWorkplaceHandler(clientId, settings, this._settings);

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
                Logger.Log(LogLevels.Trace, $"{nameof(NonJITOpcUAProcessor)}.{nameof(RegisterClient)} - Duration: {sw.Elapsed}", LogDestination.ProductionInterface);
            }
        }

        /// <summary>
        /// The forwarders below re-raise handler events as this processor's events, with this
        /// processor as the sender.
        /// </summary>
        private void WorkplaceHandler_TestStart(object sender, ProductionInterfaceRequestEventArgs e)
        {
            this.OnTestStart(e);
        }

        private void WorkplaceHandler_ErrorOccured(object sender, ProductionInterfaceErrorEventArgs e)
        {
            this.OnErrorOccured(e);
        }

        private void WorkplaceHandler_RequestAction(object sender, ProductionInterfaceActionEventArgs e)
        {
            this.OnRequestAction(e);
        }

        private void WorkplaceHandler_ConnectionEstablishedChanged(object sender, ProductionInterfaceStateEventArgs e)
        {
            this.OnConnectionEstablishedChanged(e);
        }

        /// <summary>
        /// Runs one start request for a handler whose state is Undefined. The state moves to
        /// GetParameters while the request is sent and to Processing once a Response is received.
        /// It stays Processing when true is returned. Every failure path resets the state to
        /// Undefined and resets the scan container, then returns false with headData possibly null.
        /// </summary>
        public bool StartTest(NonJitWorkplaceHandler workplaceHandler, ReadyStartTestEventArgs e, out ProductionInterfaceRequest headData)
        {
            headData = null;
            try
            {
                // A busy handler keeps its current state; only its scan container is reset. A
                // second start for the same handler that arrives while this one is running is
                // rejected here.
                if (workplaceHandler.State != ProcessStates.Undefined)
                {
                    var error = $"Workplace is busy with another process - current state is {workplaceHandler.State}";
                    Logger.Log(LogLevels.Error, error, LogDestination.ProductionInterface);
                    this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, error));
                    workplaceHandler.ScanContainer.Reset();
                    return false;
                }

                Logger.Log(LogLevels.Info, "Requesting DRARIVEX to start test for workplace " + workplaceHandler.Workplace, LogDestination.ProductionInterface);
                // The state is set before the request is sent, so the busy check above already
                // applies while the server is answering.
                workplaceHandler.State = ProcessStates.GetParameters;
                var drarivexRequest = NonJitWorkplaceHandler.CreateStartTestRequest(workplaceHandler, e.CustomScans);
                var result = workplaceHandler.ExecuteRequest(drarivexRequest);
                if (result.Result != ResultCode.Success)
                {
                    var error = $"Error starting test for workplace {workplaceHandler.Workplace}. {result.Message}";
                    Logger.Log(LogLevels.Error, error, LogDestination.ProductionInterface);
                    this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, error));
                    workplaceHandler.State = ProcessStates.Undefined;
                    workplaceHandler.ScanContainer.Reset();
                    return false;
                }

                // Any result object that is not a Response is treated as a badly formatted reply.
                var response = result.Object as Response;
                if (response == null)
                {
                    Logger.Log(LogLevels.Error, "DRARIVEX response has wrong format.", LogDestination.ProductionInterface);
                    this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, "DRARIVEX response has wrong format."));
                    workplaceHandler.State = ProcessStates.Undefined;
                    workplaceHandler.ScanContainer.Reset();
                    return false;
                }

                // Processing is set before parsing; a parse failure below moves the state back to
                // Undefined.
                workplaceHandler.State = ProcessStates.Processing;

                if (!ParseDrarivexResponse(response, workplaceHandler, out headData, out string errorMessage))
                {
                    var error = $"DRARIVEX response has wrong format. " + errorMessage;
                    Logger.Log(LogLevels.Error, error, LogDestination.ProductionInterface);
                    this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, error));
                    workplaceHandler.State = ProcessStates.Undefined;
                    workplaceHandler.ScanContainer.Reset();
                    return false;
                }

                // With fewer than two group members there is no series, and only the starting
                // handler keeps the head data. Otherwise the same headData instance is given to
                // every member handler that is registered, so a change made through one member is
                // seen by all of them.
                if (_settings.GroupMembers.Count < 2)
                {
                    workplaceHandler.Request = headData;
                }
                else
                {
                    // For example, with group members WP1, WP2 and WP3 but handlers registered
                    // only for WP1 and WP3, the list is ["WP2"] and the start is refused.
                    var unknownWorkplaces = _settings.GroupMembers.Select(g => g.Workplace).Where(wp => !_workplaceHandlers.Any(wph => wph.Workplace.Equals(wp))).ToList();
                    if (unknownWorkplaces.Count > 0)
                    {
                        var error = "Series configuration is invalid. Specified workplace(s) '" + string.Join(", ", unknownWorkplaces) + "' not found.";
                        Logger.Log(LogLevels.Error, error, LogDestination.ProductionInterface);
                        this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, error));
                        workplaceHandler.State = ProcessStates.Undefined;
                        workplaceHandler.ScanContainer.Reset();
                        return false;
                    }

                    // The series must start at the member with the lowest Index. For example, with
                    // WP_B at Index 1 and WP_A at Index 2, a start from WP_A is refused. When
                    // Index values are equal, OrderBy is stable and keeps the configured order.
                    var firstWorkplaceInSeries = _settings.GroupMembers.OrderBy(g => g.Index).FirstOrDefault()?.Workplace;
                    if (firstWorkplaceInSeries != workplaceHandler.Workplace)
                    {
                        var error = $"Workplace '{workplaceHandler.Workplace}' is not first workplace in series. Series needs to start at workplace '{firstWorkplaceInSeries}'";
                        Logger.Log(LogLevels.Error, error, LogDestination.ProductionInterface);
                        this.OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, error));
                        workplaceHandler.State = ProcessStates.Undefined;
                        workplaceHandler.ScanContainer.Reset();
                        return false;
                    }

                    // The series start workplace is recorded in the shared head data, so every
                    // member can see where the series began.
                    headData.CustomDetails.Add(new CustomDetail("SerieStartWorkplace", firstWorkplaceInSeries));
                    foreach (var workplace in _settings.GroupMembers.Select(gm => gm.Workplace))
                    {
                        var memberWorkplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
                        if (memberWorkplaceHandler != null)
                        {
                            memberWorkplaceHandler.Request = headData;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Unlike the other failure paths, an exception is only logged; no ErrorOccured
                // event is raised.
                workplaceHandler.State = ProcessStates.Undefined;
                workplaceHandler.ScanContainer?.Reset();
                Logger.Log(LogLevels.Error, ex, LogDestination.ProductionInterface);
                return false;
            }
        }

        /// <summary>
        /// Expects a Process element containing Order, which contains Programs, which contains
        /// Program entries whose ProgramIndex and ProgramNumber attributes give the parameters.
        /// Only the missing-argument and missing-element checks fill errorMessage; later failures
        /// only log and leave it empty. Any exception, including one thrown by the dictionary, is
        /// logged and returns false.
        /// </summary>
        public bool ParseDrarivexResponse(UA.Facility.Client.Response drarivexResponse, NonJitWorkplaceHandler workplaceHandler, out ProductionInterfaceRequest headData, out string errorMessage)
        {
            headData = null;
            errorMessage = string.Empty;

            try
            {
                if (drarivexResponse == null)
                {
                    errorMessage = $"Failed ParseDrarivexResponse - argument {nameof(drarivexResponse)} is null";
                    Logger.Log(LogLevels.Error, errorMessage, LogDestination.ProductionInterface);
                    return false;
                }

                if (workplaceHandler == null)
                {
                    errorMessage = $"Failed ParseDrarivexResponse - argument {nameof(workplaceHandler)} is null";
                    Logger.Log(LogLevels.Error, errorMessage, LogDestination.ProductionInterface);
                    return false;
                }

                XElement process = drarivexResponse.GetElement("Process", null);
                if (process == null)
                {
                    errorMessage = $"Failed ParseDrarivexResponse - element 'Process' not found";
                    Logger.Log(LogLevels.Error, errorMessage, LogDestination.ProductionInterface);
                    return false;
                }
                XElement orderData = drarivexResponse.GetElement("Order", process);
                if (orderData == null)
                {
                    errorMessage = $"Failed ParseDrarivexResponse - element 'Order' not found";
                    Logger.Log(LogLevels.Error, errorMessage, LogDestination.ProductionInterface);
                    return false;
                }

                XElement programs = drarivexResponse.GetElement("Programs", orderData);
                if (programs == null)
                {
                    errorMessage = $"Failed ParseDrarivexResponse - element 'Programs' not found";
                    Logger.Log(LogLevels.Error, errorMessage, LogDestination.ProductionInterface);
                    return false;
                }

                var program = drarivexResponse.GetElements("Program", programs);
                Dictionary<int, string> parameterDic = new Dictionary<int, string>();
                // Parameters are keyed by index, so a duplicate ProgramIndex makes Dictionary.Add
                // throw, and the catch block then returns false.
                foreach (var item in program)
                {
                    Logger.Log(LogLevels.Trace, $"Received parameter {drarivexResponse.GetAttribute(item, "ProgramIndex")} with value {drarivexResponse.GetAttribute(item, "ProgramNumber")}", LogDestination.ProductionInterface);
                    // A non-numeric or missing index makes int.TryParse fail, and that Program
                    // entry is skipped without any message.
                    if (int.TryParse(drarivexResponse.GetAttribute(item, "ProgramIndex"), out int parameterIndex))
                    {
                        parameterDic.Add(parameterIndex, drarivexResponse.GetAttribute(item, "ProgramNumber"));
                    }
                }

                if (parameterDic.Count == 0)
                {
                    var result = $"Received no parameters from DRARIVEX";
                    Logger.Log(LogLevels.Error, result, LogDestination.ProductionInterface);
                    return false;
                }

                // QF start test response
                var first = parameterDic.OrderBy(p => p.Key).FirstOrDefault();
                //NOTE: Production interface can trigger the cliptest to start only. Due to this we need to send the current requestedStatus to cliptest
                ProductionInterfaceProcessStatus requestedStatus;
                // Enum.TryParse is case-sensitive here and also accepts numeric strings, even ones
                // that do not match a defined member.
                if (!Enum.TryParse(first.Value, out requestedStatus))
                {
                    string result = $"First parameter for workplace={workplaceHandler.Workplace} is invalid - process request will be ignored.";
                    Logger.Log(LogLevels.Error, result, LogDestination.ProductionInterface);
                    return false;
                }

                if (parameterDic.Count < 2)
                {
                    string result = $"Second parameter (board) for workplace={workplaceHandler.Workplace} is missing - process request will be ignored.";
                    Logger.Log(LogLevels.Error, result, LogDestination.ProductionInterface);
                    return false;
                }
                var second = parameterDic.OrderBy(p => p.Key).Skip(1).FirstOrDefault();
                var board = second.Value;

                headData = new ProductionInterfaceRequest(
                    workplaceHandler.Workplace,
                    drarivexResponse.GetAttribute(orderData, "ScanCode"),
                    board,
                    drarivexResponse.GetAttribute(orderData, "OrderType"),
                    requestedStatus);

                // OrderVariant is stored both as a custom detail and as a property; GetClipsToTest
                // reads the property.
                headData.CustomDetails.Add(new CustomDetail("ProcessId", drarivexResponse.GetAttribute(process, "ProcessId")));
                headData.CustomDetails.Add(new CustomDetail("OrderVariant", drarivexResponse.GetAttribute(orderData, "OrderVariant")));
                headData.OrderVariant = drarivexResponse.GetAttribute(orderData, "OrderVariant");

                if (_settings.UseProgramNumber)
                {
                    // A missing third parameter is logged only as a warning, but it still rejects
                    // the response.
                    if (parameterDic.Count < 3)
                    {
                        string result = $"Third parameter for workplace={workplaceHandler.Workplace} is missing - process request will be ignored. Option {nameof(this._settings.UseProgramNumber)} is active.";
                        Logger.Log(LogLevels.Warn, result, LogDestination.ProductionInterface);
                        return false;
                    }
                    var third = parameterDic.OrderBy(p => p.Key).Skip(2).FirstOrDefault();
                    // Under the NonJitModule key, this third value is the one GetClipsToTest later
                    // reads as the program number.
                    headData.CustomDetails.Add(new CustomDetail(NonJITOpcUAProcessor.ThirdParameterIdentifier, third.Value));
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.ProductionInterface);
                return false;
            }
        }

        /// <summary>
        /// Ignores events whose sender is not a NonJitWorkplaceHandler. After a successful start,
        /// the series plan is built in group-member Index order, skipping members without a
        /// handler. For example, WP1 at Index 1 with an empty test enabled and WP2 at Index 2 give
        /// the entries (1, WP1, series cliptest), (1, WP1, empty test) and (2, WP2, series
        /// cliptest). TestStart is then raised with the sequence ID from the event.
        /// </summary>
        private void WorkplaceHandler_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            var workplaceHandler = sender as NonJitWorkplaceHandler;
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler not found.", LogDestination.ProductionInterface);
                return;
            }

            if (StartTest(workplaceHandler, e, out ProductionInterfaceRequest headData))
            {
                // This loop runs even without a series, so a single configured group member still
                // adds its own entries.
                foreach (var serieSetting in _settings.GroupMembers.OrderBy(g => g.Index))
                {
                    var wph = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(serieSetting.Workplace));
                    if (wph != null)
                    {
                        headData.TestSeriesInformation.Add(new TestSerieInformation(serieSetting.Index, wph.Workplace, TestType.SeriesCliptest));
                        if (wph.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                        {
                            headData.TestSeriesInformation.Add(new TestSerieInformation(serieSetting.Index, wph.Workplace, TestType.EmptyTest));
                        }
                    }
                }

                OnTestStart(new ProductionInterfaceRequestEventArgs(headData, e.SequenceId));
            }
        }

        /// <summary>
        /// Sets the handler's state back to Undefined so that the next StartTest is accepted. The
        /// request and scan container are left unchanged. Returns false only when the workplace has
        /// no handler.
        /// </summary>
        public bool ResetProcessStatus(string workplace, TestType type, string board)
        {
            var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler == null)
            {
                return false;
            }

            workplaceHandler.State = ProcessStates.Undefined;

            return true;
        }

        /// <summary>
        /// Runs the probe as a task and waits for it for up to 5000 ms. With simulation on, it
        /// succeeds without any network access. Otherwise a new client connects, an ErrorCode of 0
        /// counts as success, and the client disconnects again. An exception leaves success false
        /// and puts its text into the error.
        /// </summary>
        public bool TestConnection(out string error)
        {
            error = string.Empty;

            // These locals are written inside the task and read only after Wait has returned true.
            bool success = false;
            string taskError = string.Empty;

            if (Task.Factory.StartNew(() =>
            {
                try
                {
                    if (_settings.SimulateCommunication)
                    {
                        success = true;
                        taskError = string.Empty;
                        return;
                    }
                    else
                    {
                        taskError = string.Empty;
                        var client = NonJitWorkplaceHandler.CreateOpcClient(_settings.ConnectionString, _settings.SimulateCommunication);
                        ConnectResult connectResult = client.Connect();
                        if (connectResult.ErrorCode == 0)
                        {
                            success = true;
                        }
                        else
                        {
                            success = false;
                            taskError = connectResult.ErrorText;
                        }
                        client.Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    taskError = $"Connection failed.{ex}";
                }

            }).Wait(5000))
            {
                error = taskError;
                return success;
            }

            // When the wait times out, the task's result is not used and a fixed timeout message
            // is returned.
            error = "Connection test timed out";
            return false;
        }

        /// <summary>
        /// A null test is logged and ignored. When the status update fails, that is only logged and
        /// is not reported to the caller. The duration is logged in every case.
        /// </summary>
        public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            try
            {
                if (e.Test == null)
                {
                    Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null", LogDestination.ProductionInterface);
                    return;
                }
                var test = e.Test;

                if (!UpdateProcessStatus(test))
                {
                    Logger.Log(LogLevels.Error, $"Error updating process status for workplace={test.Workplace}", LogDestination.ProductionInterface);
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(NonJITOpcUAProcessor)}.{nameof(TestProcessor_TestChangedEvent)} - Duration: {sw.Elapsed}", LogDestination.ProductionInterface);
            }
        }
        /// <summary>
        /// Live-mode tests are accepted without any further action. Completed and CompletedNIO only
        /// move the handler to SendingResult and return without forwarding the update. Every other
        /// status is forwarded to the handler as a ProductionServerUpdate. The duration is measured
        /// only for tests that get past the null and live-mode checks.
        /// </summary>
        private bool UpdateProcessStatus(Test test)
        {
            if (test == null)
            {
                Logger.Log(LogLevels.Error, "Test is null in UpdateProcessStatus", LogDestination.ProductionInterface);
                return false;
            }
            if (test.LiveMode)
            {
                //Nothing to do here
                return true;
            }
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                var workplace = this._workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));
                if (workplace == null)
                {
                    Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {test.Workplace}", LogDestination.ProductionInterface);
                    return false;
                }

                switch (test.Status)
                {
                    case TestStatus.Completed:
                    case TestStatus.CompletedNIO:
                        if (workplace.State != ProcessStates.SendingResult)
                        {
                            workplace.State = ProcessStates.SendingResult;
                        }
                        return true;
                    case TestStatus.Processed:
                        if (test.IsSeriesTest)
                        {
                            // For example, in a series of WP1 and WP2, an NIO result at WP1 clears
                            // the request on both handlers. After that, GetClipsToTest for WP2
                            // with UseProgramNumber off falls back to the ksk argument.
                            if (test.IsLastOfSeries || test.Result == TestResult.NIO)
                            {
                                //Last test in group or series test failed, reset DRARIVEX requests, not needed anymore.
                                foreach (var seriesWorkplace in _settings.GroupMembers.Select(g => g.Workplace))
                                {
                                    var memberWorkplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(seriesWorkplace));
                                    if (memberWorkplaceHandler != null)
                                    {
                                        memberWorkplaceHandler.Request = null;
                                    }
                                }
                            }
                        }
                        break;
                }

                // Processed tests reach this point after the series cleanup above, so the handler
                // receives the update even when its request has just been cleared.
                var update = new ProductionServerUpdate(test);
                workplace.Update(update);

                return true;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(NonJITOpcUAProcessor)}.{nameof(UpdateProcessStatus)} - Duration: {sw.Elapsed}", LogDestination.ProductionInterface);
            }
        }


        public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
        {

        }

        /// <summary>
        /// Removes every handler that has this client ID, which can be several workplaces. The
        /// matches are copied with ToList so that Remove can run inside the loop. Each handler is
        /// unsubscribed and removed before it is disposed. A null ID returns from inside the try
        /// block, so its duration is still logged.
        /// </summary>
        public void UnregisterClient(string clientId)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                if (clientId == null)
                {
                    return;
                }
                foreach (var wph in _workplaceHandlers.Where(wph => wph.ClientId.Equals(clientId)).ToList())
                {
                    wph.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                    wph.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                    wph.TestStart -= WorkplaceHandler_TestStart;
                    wph.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                    wph.RequestAction -= WorkplaceHandler_RequestAction;

                    _workplaceHandlers.Remove(wph);
                    wph.Dispose();
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(NonJITOpcUAProcessor)}.{nameof(UnregisterClient)} - Duration: {sw.Elapsed}", LogDestination.ProductionInterface);
            }
        }

        public void WriteClipLog(Test test)
        {
        }

        /// <summary>
        /// Requires a non-empty workplace in the export information. The export replaces any export
        /// stored earlier for that workplace's handler.
        /// </summary>
        public void WriteClipsToTest(Base.XMLExport.ExportTest exportTest)
        {
            if (exportTest?.Information == null || string.IsNullOrEmpty(exportTest.Information?.Workplace))
            {
                Logger.Log(LogLevels.Warn, "Unable to write clips to test - invalid argument", LogDestination.ProductionInterface);
                return;
            }

            var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(exportTest.Information.Workplace));
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {exportTest.Information.Workplace}", LogDestination.ProductionInterface);
                return;
            }
            workplaceHandler.ExportTest = exportTest;
        }

        public void WriteErrorLog(Test test)
        {
        }

        /// <summary>
        /// Takes the current values from the settings view model, creating it if needed, keeps them
        /// as the active settings and writes them to disk. Registered handlers are not updated
        /// here; CheckSettingsChanged does that.
        /// </summary>
        public void SaveSettings()
        {
            this._settings = this.ViewModel.Save();
            SaveSettings(_settings);
        }

        /// <summary>
        /// Writes to a fixed path below SettingsBase.DefaultFolder, inside the service's settings
        /// subfolder.
        /// </summary>
        public static void SaveSettings(Settings settings)
        {
            var path = Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
            SaveSettings(path, settings);
        }
        /// <summary>
        /// Never throws: a write result that carries an exception is logged at Error, and a thrown
        /// exception is logged at Fatal.
        /// </summary>
        public static void SaveSettings(string path, Settings settings)
        {
            try
            {
                var result = SettingsBase.Write(settings, path);
                Logger.Log(LogLevels.Trace, $"Saved settings with result {result.Result}", LogDestination.ProductionInterface);
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception, LogDestination.ProductionInterface);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.ProductionInterface);
            }
        }

        /// <summary>
        /// Reads the settings from a path relative to the settings root and falls back to defaults
        /// when nothing was read or reading throws. The out error is always the empty string;
        /// problems appear only in the log.
        /// </summary>
        private static Settings LoadSettings(out string error)
        {
            error = string.Empty;
            try
            {
                string settingsPath = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
                var loadResult = SettingsBase.Read<Settings>(settingsPath);
                Logger.Log(LogLevels.Trace, $"Loaded settings with result {loadResult.Result}", LogDestination.ProductionInterface);
                if (loadResult.Exception != null)
                {
                    Logger.Log(LogLevels.Error, loadResult.Exception, LogDestination.ProductionInterface);
                }

                // When no settings could be read, the defaults are used, and the block below may
                // then write them to disk.
                var settings = loadResult.CurrentSettings ?? Settings.GetDefaults();
                // Validate that the assemblies are not currently located within version directories.
                // In this case, there is currently no exisiting settings file, which means loading the settings via AERS will create the settings file,
                // but the the property UseVersionDirectories value is false, which means the root services folder will be used as location.
                // All other interfaces and testers will create their settings within their version directories.
                // Due to this situation, the cliptest service will use the same settings, loaded from cliptest service settings, again.
                // Due to UseVersionDirectories is false, a new settings file will be created again.
                // Therefore the settings here will be loaded manually and be saved in the directory (this is the same save logic as in every other cliptest program if this situation occurs).
                if (!SettingsBase.UseVersionDirectories && !File.Exists(settingsPath))
                {
                    SaveSettings(settingsPath, settings);
                }
                return settings;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.ProductionInterface);
                var result = SettingsBase.GetDefaults<Settings>(out var exception);
                if (exception != null)
                {
                    Logger.Log(LogLevels.Fatal, exception, LogDestination.ProductionInterface);
                }
                return result;
            }
        }

        /// <summary>
        /// Reloads the settings from disk and shows them in the view model. Registered handlers
        /// keep their old settings until CheckSettingsChanged runs.
        /// </summary>
        public void UpdateSettings()
        {
            this._settings = LoadSettings(out _);
            this.ViewModel.Update(this._settings);
        }

        /// <summary>
        /// Only license updates are handled; any other action returns true without doing anything.
        /// A license payload that deserializes to null returns false, and nothing is stored.
        /// </summary>
        public bool SendAnonymousObject(DataContainer data)
        {
            if (data == null)
            {
                Logger.Log(LogLevels.Warn, "Argument data is null", LogDestination.ProductionInterface);
                return false;
            }

            if (data.ProcessAction == ProcessActions.UpdateLicenseInformation)
            {
                //License information
                var licInfo = Helper.Deserialize<LicenseDetailsMessage>(data.Data);
                if (licInfo == null)
                {
                    Logger.Log(LogLevels.Error, $"License information is null", LogDestination.ProductionInterface);
                    return false;
                }


                // Every registered handler gets the new license before it is stored here. Handlers
                // registered later are not given this stored copy by this method.
                foreach (var workplaceHandler in this._workplaceHandlers)
                {
                    workplaceHandler.UpdateLicenseInformation(licInfo);
                }
                _licenseInformation = licInfo;
            }

            return true;
        }

        /// <summary>
        /// Builds a Variant from the variant and kskType names alone, without any lookup.
        /// </summary>
        public Variant GetVariant(string workplace, string variant, string kskType, TestType testType)
        {
            return new Variant() { Name = variant, KSKType = new OrderType() { Name = kskType }, };
        }

        /// <summary>
        /// Always returns an empty list.
        /// </summary>
        public IEnumerable<Variant> GetVariants(string clientId)
        {
            return new List<Variant>();
        }

        /// <summary>
        /// Applies only the scanner message configuration, and only to the first handler with this
        /// client ID; other client settings are not applied here.
        /// </summary>
        public bool SetClientSettings(string clientId, ClientSettings settings)
        {
            var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for clientId {clientId}", LogDestination.ProductionInterface);
                return false;
            }
            workplaceHandler.ScanContainer.UpdateConfiguration(settings.ScannerMessageConfiguration);
            return true;
        }

        /// <summary>
        /// Passes the response to the first handler whose client ID matches. When no handler
        /// matches, the response is only logged.
        /// </summary>
        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            Logger.Log(LogLevels.Info, $"Received response for action {response.RequestAction} from client {response.ClientId}", LogDestination.ProductionInterface);
            var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(response.ClientId));
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for client {response.ClientId}", LogDestination.ProductionInterface);
                return;
            }
            workplaceHandler.ActionResponseReceived(response);
        }

        /// <summary>
        /// Always allows a test to be finished.
        /// </summary>
        public bool CanTestBeFinished(Test test)
        {
            return true;
        }

        /// <summary>
        /// Always returns default(T), for example null for reference types and 0 for int.
        /// </summary>
        T IProductionServer.GetValue<T>(BackendValueTypes type)
        {
            return default;
        }

        /// <summary>
        /// A new session resets the scan container of the client's first matching handler. A null
        /// or unknown client ID is ignored, but the duration is still logged.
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

                var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
                if (workplaceHandler == null)
                {
                    return;
                }
                workplaceHandler.ScanContainer.Reset();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.ProductionInterface);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{nameof(RegisterSession)} - Duration: {sw.Elapsed}", LogDestination.ProductionInterface);
            }
        }

        /// <summary>
        /// Only logs how long the call took.
        /// </summary>
        public void UnregisterSession(string clientId, ISessionProcessor session)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{nameof(UnregisterSession)} - Duration: {sw.Elapsed}", LogDestination.ProductionInterface);
            }
        }

        /// <summary>
        /// Stores the operator name on the first handler with this client ID. An empty or null ID,
        /// or an unknown one, is ignored.
        /// </summary>
        public void OperatorChanged(string clientId, string operatorName)
        {
            try
            {
                if (string.IsNullOrEmpty(clientId))
                {
                    return;
                }

                var workplaceHandler = this._workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
                if (workplaceHandler == null)
                {
                    return;
                }
                workplaceHandler.OperatorName = operatorName;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.ProductionInterface);
            }
        }

        #endregion
    }
}
