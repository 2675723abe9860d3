/*
 * Implements the production-server interface that talks to a remote server over OPC UA. It keeps
 * one Drarivex4WorkplaceHandler per workplace in a shared list that Init creates and
 * RegisterClient fills, so Init must run before the other members. Client scans are checked
 * against the expected sequence and stored in the workplace's scan container. When a handler
 * raises ReadyStartTest, StartTest sends a start request, ParseDrarivexResponse turns the reply
 * into head data and a clip list, and, if enabled, the operator is asked about clips missing from
 * the backend before TestStart is raised. Backend test changes flow back to the handler through
 * UpdateProcessStatus, handler events are re-raised as this class's events, and settings are
 * loaded from and saved to a settings file and edited through a lazily built view model.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interface.DRARIVEX4.SettingsControl;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using DORLELIO.UA.Facility.Client;
using ActionResult = DORLELIO.UA.Facility.Client.ActionResult;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4;

/// <summary>
///     Production server interface for Drarivex4
/// </summary>
[Export(typeof(IProductionServer))]
public class OpcuaProcessor : IProductionServer, IDisposable
{
    /// <summary>
    /// Null until Init runs and again after Dispose. Most members dereference it with the
    /// null-forgiving operator, so they throw if called before Init. Handlers are found by exact
    /// string match on Workplace or ClientId, and RegisterClient adds at most one handler per
    /// workplace.
    /// </summary>
    private List<Drarivex4WorkplaceHandler>? _workplaceHandlers;

    /// <summary>
    /// File name that LoadSettings and SaveSettings combine with folder parts to build the settings
    /// path.
    /// </summary>
    private const string SettingsFileName = "DORLELIO.Cliptest.Interface.DRARIVEX4.settings";

    /// <summary>
    /// Interface settings passed to every handler. Init, CheckSettingsChanged, UpdateSettings and
    /// SaveSettings replace it.
    /// </summary>
    private Settings _settings;

    private IBackend? _backend;

    private bool _disposed;

    /// <summary>
    /// Latest license message accepted by SendAnonymousObject.
    /// </summary>
    private LicenseDetailsMessage? _licenseInformation;

    private SettingsViewModel? _viewModel;

    /// <summary>
    /// Last connection state forwarded to subscribers. Because it starts at true, a first report of
    /// "connected" matches it and is dropped, so the first notification that gets through is a
    /// disconnect.
    /// </summary>
    private bool _connectionChangedIsConnected = true;

    /// <summary>
    /// Settings view returned by UiElement; it is created once and then reused.
    /// </summary>
    private object? _uiControl;

    /// <summary>
    /// Name of the production interface which implements this interface
    /// </summary>
    public string? Name => "DRARIVEX4";

    #region Interface methods

    /// <summary>
    ///     Inits the interface with settings and backend object
    /// </summary>
    /// <param name="settings">Object containing all settings of DORLELIO.Cliptest</param>
    /// <param name="backend">Object implementing the backend interface</param>
    /// <param name="error">Error message set in case of an error</param>
    /// <returns>Flag if init was successful</returns>
    public bool Init(Settings settings, IBackend? backend, out string error)
    {
        error = string.Empty;
        _backend = backend;
        _settings = settings;

        _workplaceHandlers = new List<Drarivex4WorkplaceHandler>();

        return true;
    }

    /// <summary>
    /// Init may be used by extensions
    /// </summary>
    /// <param name="backend">Object implementing the backend interface</param>
    /// <param name="error">Error message set in case of an error</param>
    /// <returns>Flag if init was successful</returns>
    public bool Init(IBackend? backend, out string error)
    {
        // Loads settings from the file first, then runs the main Init with them.
        _settings = LoadSettings(out error);
        return Init(_settings, backend, out error);
    }

    /// <summary>
    /// Check if settings have change and if so call update
    /// </summary>
    /// <param name="backend">Object implementing the backend interface</param>
    public void CheckSettingsChanged(IBackend? backend)
    {
        _backend = backend;

        // Reloads from disk on every call, falling back to defaults on failure, without comparing
        // to the current settings. The result is pushed to each registered handler.
        _settings = LoadSettings(out var error);

        foreach (var wph in _workplaceHandlers!)
        {
            wph.ApplyInterfaceSettings(_settings);
        }
    }

    /// <summary>
    ///     Unregister all registered clients.
    /// </summary>
    public void UnregisterAllClients()
    {
        // The client ids are copied with ToList first because UnregisterClient removes handlers
        // from the list being enumerated; enumerating the live list would throw.
        foreach (var clientId in _workplaceHandlers!.Select(wph => wph.ClientId).ToList())
        {
            UnregisterClient(clientId);
        }
    }

    /// <summary>
    ///     Check if the interface is connected to the signaling server
    /// </summary>
    public bool IsConnected => TestConnection(out _);

    /// <summary>
    /// Creates the view model on first use and subscribes once to its SettingsChanged, so edits in
    /// the view raise this class's SettingsChanged. UiElement fills the same field the same way, so
    /// whichever runs first creates it and the other reuses it.
    /// </summary>
    private SettingsViewModel ViewModel {
        get
        {
            if (_viewModel != null) return _viewModel;
            _viewModel = new SettingsViewModel();

            // subscribe to changes in viewmodel
            _viewModel.SettingsChanged += _viewModel_SettingsChanged;
            return _viewModel;
        }
    }

    /// <summary>
    ///     Gets the WPF control of the interface
    /// </summary>
    public object UiElement
    {
        get
        {
            // Creates the view model here as well if ViewModel has not run yet. The null check
            // keeps the SettingsChanged subscription to a single one.
            if (_viewModel == null)
            {
                _viewModel = new SettingsViewModel();

                // subscribe to changes in viewmodel
                _viewModel.SettingsChanged += _viewModel_SettingsChanged;
            }

            if (_uiControl != null) return _uiControl;
            var uiControl = new SettingsControl.SettingsView
            {
                DataContext = _viewModel
            };
            // Gives the view model a reference back to its view, in addition to the DataContext
            // link.
            _viewModel.View = uiControl;

            _uiControl = uiControl;

            return _uiControl;
        }
    }

    private void _viewModel_SettingsChanged(object? sender, EventArgs e)
    {
        OnSettingsChanged(e);
    }
    #endregion

    #region Events
    /// <summary>
    ///     Fires when communication protocal requests start of a test
    ///     Argument will contain workplace and filepath of xml-file containing
    ///     test information.
    /// </summary>
    public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStart;
    private void OnTestStart(ProductionInterfaceRequestEventArgs e)
    {
        TestStart?.Invoke(this, e);
    }

    /// <summary>
    ///     Fires when communication wants to finish test
    ///     Argument will contain workplace and test identifier to finish
    /// </summary>
    public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStop;
    protected void OnTestStop(ProductionInterfaceRequestEventArgs e)
    {
        TestStop?.Invoke(this, e);
    }

    /// <summary>
    ///     Fires when communication wants to cancel test.
    ///     Used when using in combination with backend.
    ///     Argument will contain workplace and test identifier to cancel
    /// </summary>
    public event EventHandler<ProductionInterfaceRequestEventArgs>? TestInProcess;
    protected void OnTestInProcess(ProductionInterfaceRequestEventArgs e)
    {
        TestInProcess?.Invoke(this, e);
    }

    /// <summary>
    ///     Fires when connection state to production server changes.
    ///     Argument will indicate the current connection state.
    /// </summary>
    public event EventHandler<ProductionInterfaceStateEventArgs>? ConnectionEstablishedChanged;
    protected void OnConnectionEstablishedChanged(ProductionInterfaceStateEventArgs args)
    {
        // Suppresses repeats. With the stored state true, a report of true is dropped, a report of
        // false is forwarded and stored, and the next false is dropped. The stored state is shared
        // by all workplace handlers, so two handlers reporting opposite states make the event
        // alternate.
        if (_connectionChangedIsConnected == args.ConnectionEstablished) return;
        _connectionChangedIsConnected = args.ConnectionEstablished;
        ConnectionEstablishedChanged?.Invoke(this, args);
    }

    /// <summary>
    ///     Fires when settings of interface changes
    /// </summary>
    public event EventHandler<EventArgs>? SettingsChanged;
    protected void OnSettingsChanged(EventArgs e)
    {
        SettingsChanged?.Invoke(this, e);
    }

    /// <summary>
    ///     Fires when an error protocal occured
    /// </summary>
    public event EventHandler<ProductionInterfaceErrorEventArgs>? ErrorOccured;
    private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
    {
        ErrorOccured?.Invoke(this, e);
    }
    
    /// <summary>
    ///     Fires when an action is requested from a client
    /// </summary>
    public event EventHandler<ProductionInterfaceActionEventArgs>? RequestAction;
    protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
    {
        RequestAction?.Invoke(this, e);
    }
    #endregion

    #region IProductionInterface

    /// <summary>
    ///     Get information xml-file in XDocument format
    /// </summary>
    public XElement GetInfo()
    {
        // Builds the info element step by step. If any step throws, the exception is logged and
        // the elements added so far are still returned.
        var pi = new XElement("ProductionServerInterface");
        try
        {
            // TestConnection opens a fresh OPC UA connection, so this line can block for up to
            // five seconds.
            pi.Add(new XElement("State", $"{TestConnection(out _)}"));
            pi.Add(new XElement("Name", Name ?? ""));
            // The first three parts of the connection info are written joined by semicolons, and
            // only the third is passed through Helper.Encrypt. Fewer parts make the indexing
            // throw, which the catch below logs.
            var connectionInfo = Drarivex4WorkplaceHandler.GetConnectionInfo(_settings.ConnectionString);
            pi.Add(new XElement("Endpoint",
                $"{connectionInfo[0]};{connectionInfo[1]};{Helper.Encrypt(connectionInfo[2])}"));

            // The workplaces are joined with '|'; for example, handlers for W1 and W2 give
            // "W1|W2". The value is empty when no client is registered.
            pi.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers!.Select(wph => wph.Settings.Processing.Workplace))));
            var asm = Assembly.GetExecutingAssembly().GetName();
            pi.Add(new XElement("AssemblyName", asm.Name));
            pi.Add(new XElement("AssemblyVersion", asm.Version));
        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Error, e);
        }

        return pi;
    }

    public StatusMessage GetStatus()
    {
        // Name and description are set before the try, so they are present even when a later step
        // fails.
        var ret = new StatusMessage() 
        {
            Name = Name,
            Description = StatusMessageDescriptions.ProductionInterface,
        };

        try
        {
            // check status of production server
            ret.Status = IsConnected;

            // add information about signal serve connection
            var connectionInfo = Drarivex4WorkplaceHandler.GetConnectionInfo(_settings.ConnectionString);
            // Only the first two connection parts are reported here, each followed by a semicolon;
            // the third part is left out.
            ret.StatusDetails.Add(new StatusDetail(StatusDetailKeys.SignalingServerConnectionString, $"{connectionInfo[0]};{connectionInfo[1]};")
            {
                Description = "Opc Ua Connection",
            });

            ret.StatusDetails.Add(new StatusDetail {
                Key = StatusDetailKeys.CurrentState, Value = string.Join("|", _workplaceHandlers!.Select(wph => wph.Settings.Processing.Workplace)) ?? ""
            });

            // get information about variables
            foreach (var wph in _workplaceHandlers!)
            {
                // Each handler gets one custom detail per client scan-container bookmark, with the
                // workplace appended inside the brackets. For example, bookmark B at workplace W1
                // gives the key "[BW1]", and the value is "[B]" with its placeholder filled from
                // that workplace's scan container.
                foreach (var bookmark in PrintingBookmarksMethods.GetClientScanContainerBookmarks())
                {
                    ret.CustomDetails.Add(new CustomDetail($"[{bookmark}{wph.Workplace}]", Helper.ReplacePrintingBookmarks($"[{bookmark}]", wph.ScanContainer)));
                }
            }

            return ret;
        }
        catch (Exception ex)
        {
            // Any failure sets the status to false and attaches the full exception text, keeping
            // the details already added.
            ret.Status = false;
            ret.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.ErrorMessage, Value = $"{ex}"});
            return ret;
        }
    }

    /// <summary>
    /// Handle serial number from client - for example received from scanner or entered manually
    /// </summary>
    /// <param name="clientId">Id of the client sending the message</param>
    /// <param name="scanMessage">Part of the message that implements the cliptest related stuff</param>
    /// <param name="workplace">The workplace the client is at</param>
    /// <param name="checkScanOrder">Flag if the scan has to match the next expected scan in sequence</param>
    /// <returns>Settings of next identifier that is expected by interface</returns>
    public ReturnContainer HandleScanMessage(string? clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
    {
        try
        {
            Debug.Assert(_workplaceHandlers != null, nameof(_workplaceHandlers) + " != null");
            // The workplace match is an exact, case-sensitive string comparison. An unknown
            // workplace, or a handler without a scan container, yields an error with no next-scan
            // setting.
            var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler?.ScanContainer == null) 
                return new ReturnContainer(ResultCode.Error, $"Workplace {workplace} unknown", null);

            // The null check on the scan message comes after the workplace lookup, so an unknown
            // workplace is reported first.
            if (scanMessage == null)
            {
                Logger.Log(LogLevels.Error, "Scan message is null.");
                return new ReturnContainer(ResultCode.Error, "Scan message is null", null);
            }

            // Without order checking, any scan is accepted and stored, and the return holds the
            // setting of the scan expected after it.
            if (!checkScanOrder)
            {
                workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);
                return new ReturnContainer(ResultCode.Ok, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
            }

            // check id of scanMessage against id expected by interface
            var expectedScanMessage = workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage);
            if (expectedScanMessage.Id != scanMessage.MessageSettingId)
            {
                // scan not in expected sequence!
                return new ReturnContainer(ResultCode.Error,
                    $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {expectedScanMessage.MessageType}", expectedScanMessage);
            }

            workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);

            // After storing, the next expected setting is requested again, now reflecting the
            // accepted scan.
            return new ReturnContainer(ResultCode.Ok, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
            return new ReturnContainer(ResultCode.Error, $"{ex}", null);
        }

    }
    #endregion

    #region IDisposable

    protected virtual void Dispose(bool disposing)
    {
        // The _disposed flag makes a second call do nothing.
        if (!_disposed)
        {
            if (disposing)
            {
                if (_workplaceHandlers != null)
                {
                    foreach (var wPHandler in _workplaceHandlers)
                    {
                        // Handlers are unsubscribed before they are disposed, so events they raise
                        // while shutting down are not forwarded.
                        wPHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                        wPHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                        wPHandler.TestStart -= WorkplaceHandler_TestStart;
                        
                        wPHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                        wPHandler.RequestAction -= WorkplaceHandler_RequestAction;
                        
                        wPHandler.Dispose();
                    }

                    _workplaceHandlers?.Clear();
                }

                // With the list set to null, later calls that dereference it throw a
                // NullReferenceException.
                _workplaceHandlers = null;
            }

            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Runs the managed cleanup, then tells the runtime not to call a finalizer for this
        // object.
        GC.SuppressFinalize(this);
    }
    #endregion

    #region ITestProcessor
    /// <summary>
    /// Get a list of clips which should be tested with a certain order of given workplace using the board number
    /// </summary>
    public IEnumerable<int> GetClipsToTest(string? board, string? ksk, string workplace, bool filterClipsByWorkplace)
    {
        // An unknown workplace yields an empty list.
        var workplaceHandler = _workplaceHandlers!.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
        if (workplaceHandler == null)
        {
            return new List<int>();
        }

        // With filtering, clips assigned to this workplace or to no workplace (an empty name) are
        // returned; for example, entries (5,"W1"), (6,"W2") and (7,"") at W1 yield 5 and 7.
        // Without filtering, every entry's LED is returned, so an LED listed for several
        // workplaces appears once per entry. The query is deferred and enumerates the list held at
        // the time of the call.
        return filterClipsByWorkplace
            ? workplaceHandler.ClipsToTest.Where(ctt => ctt.Workplace == workplaceHandler.Workplace || ctt.Workplace == string.Empty).Select(ctt => ctt.Led)
            : workplaceHandler.ClipsToTest.Select(ctt => ctt.Led);
    }

    /// <summary>
    /// Send information to DRARIVEX4 if NIO was handled at the client. new production status will either be OK or RFT, based on test result.
    /// </summary>
    public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
    {
        // The lookup uses ?. here, so a call after Dispose logs "not found" instead of throwing.
        var workplaceHandler = _workplaceHandlers?.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
        if (workplaceHandler == null)
        {
            Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {workplace}");
            return;
        }

        // Resets the workplace's scan container so the next scan sequence starts over.
        workplaceHandler.ScanContainer?.Reset(true);
    }
    #endregion

    #region IServiceProcessor

    public void RegisterClient(string? clientId, ClientSettings? settings)
    {
        // Timing starts before the argument checks, but those early returns happen outside the
        // try, so such calls log no duration.
        var sw = new Stopwatch();
        sw.Start();

        if (clientId == null) return;
        if (settings == null) return;

        try
        {
            // Handlers are keyed by workplace. A second client at a registered workplace only
            // updates that handler's settings, and the handler keeps the client id it was created
            // with. UnregisterClient and the other client-id lookups then use that original id.
            var workplaceHandler = _workplaceHandlers!.FirstOrDefault(wph => wph.Workplace.Equals(settings.Processing.Workplace));

            if (workplaceHandler != null)
            {
                // update settings
                workplaceHandler.UpdateSettings(settings);
                return;
            }

            // add new workplace handler
            workplaceHandler = new Drarivex4WorkplaceHandler(clientId, settings!, _settings);
            // Every subscription made here is undone in both UnregisterClient and Dispose; a new
            // one has to be removed in both places too.
            workplaceHandler.ReadyStartTest += WorkplaceHandler_ReadyStartTest;
            workplaceHandler.ErrorOccured += WorkplaceHandler_ErrorOccured;
            workplaceHandler.TestStart += WorkplaceHandler_TestStart;

            workplaceHandler.ConnectionEstablishedChanged += WorkplaceHandler_ConnectionEstablishedChanged;
            workplaceHandler.RequestAction += WorkplaceHandler_RequestAction;

            _workplaceHandlers!.Add(workplaceHandler);
        }
        finally
        {
            sw.Stop();
            Logger.Log(LogLevels.Debug, $"{nameof(OpcuaProcessor)}.{nameof(RegisterClient)} - Duration: {sw.Elapsed}");
        }
    }

    private void WorkplaceHandler_TestStart(object? sender, ProductionInterfaceRequestEventArgs e)
    {
        OnTestStart(e);
    }

    private void WorkplaceHandler_ErrorOccured(object? sender, ProductionInterfaceErrorEventArgs e)
    {
        OnErrorOccured(e);
    }
    private void WorkplaceHandler_RequestAction(object? sender, ProductionInterfaceActionEventArgs e)
    {
        OnRequestAction(e);
    }

    private void WorkplaceHandler_ConnectionEstablishedChanged(object? sender, ProductionInterfaceStateEventArgs e)
    {
        OnConnectionEstablishedChanged(e);
    }

    /// <summary>
    /// Drives the start-test exchange for one workplace and returns true only when the caller may
    /// raise TestStart with headData. The state goes from Idle to BusyWithTestRequest while the
    /// request runs, then to Positive after a usable reply. Each failure path logs, raises
    /// ErrorOccured, returns the state to Idle and resets the scan container so scanning starts
    /// over.
    /// </summary>
    public bool StartTest(Drarivex4WorkplaceHandler workplaceHandler, ReadyStartTestEventArgs e, out ProductionInterfaceRequest? headData)
    {
        headData = null;

        try
        {
            // A workplace that is not Idle is rejected, and its state is left as it is.
            if (workplaceHandler.State != ProcessStates.Idle)
            {
                var msg = $"Workplace is busy with another process - current state is {workplaceHandler.State}";
                Logger.Log(LogLevels.Error, msg);

                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId,
                    DateTime.UtcNow, LogLevels.Error, msg));

                // reset scan container, since we are returning false - which causes readytostarttest message to clock 
                workplaceHandler.ScanContainer.Reset(true);
                
                return false;
            }

            Logger.Log(LogLevels.Info, $"Requesting DRARIVEX to start test for workplace {workplaceHandler.Workplace}");

            // The workplace is marked busy before the blocking request, so a second ReadyStartTest
            // for it is rejected by the check above.
            workplaceHandler.State = ProcessStates.BusyWithTestRequest;

            var req = Drarivex4WorkplaceHandler.CreateStartTestRequest(workplaceHandler, e.CustomScans);
            // Sends the request, built from the handler and the custom scans in the event, and
            // waits for the reply.
            var drarivexResponse = workplaceHandler.ExecuteRequest(req);
            if (drarivexResponse.Result != ResultCode.Ok)
            {
                var msg = $"Error starting test for workplace {workplaceHandler.Workplace}. {drarivexResponse.Message}";
                Logger.Log(LogLevels.Error, msg);

                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId,
                    DateTime.UtcNow, LogLevels.Error, msg));

                workplaceHandler.State = ProcessStates.Idle;

                workplaceHandler.ScanContainer.Reset(true);
                
                return false;
            }

            // A successful result must carry a Response object; anything else is treated as a
            // malformed reply.
            if (drarivexResponse.Object is not Response drarivexProcessResponse)
            {
                Logger.Log(LogLevels.Error, $"DRARIVEX response has wrong format.");

                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId,
                    DateTime.UtcNow, LogLevels.Error, "DRARIVEX response has wrong format."));

                workplaceHandler.State = ProcessStates.Idle;

                workplaceHandler.ScanContainer.Reset(true);
                
                return false;
            }

            workplaceHandler.State = ProcessStates.Positive;

            // Parsing fills headData and the handler's ProcessId, Request and ClipsToTest. On
            // failure, headData may be null and the handler may hold partly updated values.
            if (!ParseDrarivexResponse(drarivexProcessResponse, workplaceHandler, out headData, out var errorMsg))
            {
                var msg = $"DRARIVEX response has wrong format. {errorMsg}";
                Logger.Log(LogLevels.Error, msg);

                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId,
                    DateTime.UtcNow, LogLevels.Error, msg));


                workplaceHandler.State = ProcessStates.Idle;

                workplaceHandler.ScanContainer.Reset(true);
                
                return false;
            }

            if (_settings.UnconfiguredClipsSettings.CheckUnconfiguredClipsEnabled)
            {
                // This flag is set by HandleUnconfiguredClipsActionResponse when the operator
                // chose to go on. It is consumed by this single retry, so the check runs again on
                // the next start. The reply has already been parsed above, so ClipsToTest is
                // current.
                if (workplaceHandler.UnconfiguredClipsDialogCanceled)
                {
                    // operator decided to continue test even though clips are missing
                    workplaceHandler.UnconfiguredClipsDialogCanceled = false;
                    workplaceHandler.UnconfiguredClipsRequest = null;
                    return true;
                }
                
                var unconfiguredClips = new List<int>();
                foreach (var clipToTest in workplaceHandler.ClipsToTest)
                {
                    // A clip counts as unconfigured when no clip on the scan container's board has
                    // its LED; the backend is queried once per clip. With no backend, the lifted
                    // expression is null and "?? true" marks every clip unconfigured. For example,
                    // clips 3 and 9 on a board that has only 3 give [9]. A null clip entry is
                    // recorded as -1.
                    if (!_backend?.GetClipsOnBoard(workplaceHandler.ScanContainer.Board, string.Empty).Any(c => c?.LED == clipToTest?.Led) ?? true)
                    {
                        unconfiguredClips.Add(clipToTest?.Led ?? -1);
                    }
                }

                // Reporting returns false while the state stays Positive.
                // HandleUnconfiguredClipsActionResponse later sets Idle and retries with the
                // stored ReadyStartTestEventArgs.
                if (unconfiguredClips.Any())
                {
                    Logger.Log(LogLevels.Warn, $"DRARIVEX answered with {unconfiguredClips.Count()} unconfigured clips: {string.Join(", ", unconfiguredClips)}");

                    // there are some unconfigured clips, report to client and abort start testsetn
                    var question =
                        $"Clips {string.Join(", ", unconfiguredClips)} are not in masterdata on board {headData.Board}. Verify that clips are available in masterdata. Try again to start test ?";

                    var dialogMessage = new DialogMessage
                    {
                        IsPassword = false,
                        CancelationEnabled = true,
                        Title = "Unconfigured Clips",
                        Question = question
                    };

                    // The request keeps the original event arguments so the retry can replay them,
                    // along with the LED list used for the optional file.
                    workplaceHandler.UnconfiguredClipsRequest = new UnconfiguredClipsRequest()
                    {
                        Board = headData.Board,
                        Order = headData.OrderNumber,
                        ReadyStartTestEventArgs = e,
                        UnconfiguredLeds = unconfiguredClips,
                    };

                    // The dialog is serialized into a user-interaction message and sent to this
                    // workplace's client through RequestAction. The answer comes back through
                    // ActionResponseReceived.
                    OnRequestAction(new ProductionInterfaceActionEventArgs(workplaceHandler.ClientId,
                        RequestActions.RequestUserInteraction,
                        null,
                        new UserInteractionMessage(RequestActions.RequestUserInteraction,
                            Helper.Serialize(dialogMessage, false))
                    ));

                    return false;
                }

                // When there are no unconfigured clips, a request left from an earlier prompt is
                // cleared.
                workplaceHandler.UnconfiguredClipsRequest = null;
            }

            return true;
        }
        catch (Exception ex)
        {
            // Unexpected exceptions return the workplace to Idle and reset scanning, like the
            // explicit failure paths, but raise no ErrorOccured.
            workplaceHandler.State = ProcessStates.Idle;
            workplaceHandler.ScanContainer?.Reset(true);
            Logger.Log(LogLevels.Error, ex);
            return false;
        }
    }

    /// <summary>
    /// Read content of drarivexProcessResponse into headData, set data to workplaceHandler
    /// </summary>
    /// <param name="drarivexResponse">Content of data received by DRARIVEX</param>
    /// <param name="workplaceHandler">workplace handler to set data</param>
    /// <param name="headData">headdata to write</param>
    /// <param name="errorMessage">error message in case of an error</param>
    /// <returns>Flag if executed successfully</returns>
    public static bool ParseDrarivexResponse(Response? drarivexResponse, Drarivex4WorkplaceHandler? workplaceHandler, out ProductionInterfaceRequest? headData, out string errorMessage)
    {
        // The out values are set first, so every early return leaves headData null. Apart from the
        // catch path, errorMessage then holds a message.
        headData = null;
        errorMessage = string.Empty;

        try
        {
            if (drarivexResponse == null)
            {
                errorMessage = "Failed ParseDrarivexResponse - argument drarivexResponse is null";
                Logger.Log(LogLevels.Error, errorMessage);
                return false;
            }

            if (workplaceHandler == null)
            {
                errorMessage = "Failed ParseDrarivexResponse - argument workplaceHandler is null";
                Logger.Log(LogLevels.Error, errorMessage);
                return false;
            }

            // The required structure is a Process element with Order and Board children; if one is
            // missing, parsing fails with a message naming it.
            var process = drarivexResponse.GetElement("Process");
            if (process == null)
            {
                errorMessage = "Failed ParseDrarivexResponse - element 'Process' not found";
                Logger.Log(LogLevels.Error, errorMessage);
                return false;
            }

            var orderElement = drarivexResponse.GetElement("Order", process);
            if (orderElement == null)
            {
                errorMessage = "Failed ParseDrarivexResponse - element 'Order' not found";
                Logger.Log(LogLevels.Error, errorMessage);
                return false;
            }

            var boardElement = drarivexResponse.GetElement("Board", process);
            if (boardElement == null)
            {
                errorMessage = "Failed ParseDrarivexResponse - element 'Board' not found";
                Logger.Log(LogLevels.Error, errorMessage);
                return false;
            }

            // SubBoards is optional. Each SubBoard contributes its ScanCode attribute, so the list
            // can be empty without failing the parse.
            var subBoardsElement = drarivexResponse.GetElement("SubBoards", process);
            var subBoards = new List<string?>();
            if (subBoardsElement is not null)
                subBoards = drarivexResponse.GetElements("SubBoard", subBoardsElement)?.Select(subBoard => drarivexResponse.GetAttribute(subBoard, "ScanCode")).ToList();

            // ProcessId is written to the handler before the later checks, so it stays set even if
            // the board check below fails.
            workplaceHandler.ProcessId = drarivexResponse.GetAttribute(process, "ProcessId");
            var processType = drarivexResponse.GetAttribute(process, "ProcessType");
            // An unknown or missing ProcessType is logged and treated as ClipTest.
            if (!Enum.TryParse<TestType>(processType, out var testType))
            {
                Logger.Log(LogLevels.Warn, $"Error interpreting ProcessType = {processType}.");
                testType = TestType.ClipTest;
            }

            var board = drarivexResponse.GetAttribute(boardElement, "ScanCode");
            if (string.IsNullOrEmpty(board))
            {
                errorMessage = "Board data from DRARIVEX is missing";
                Logger.Log(LogLevels.Error, errorMessage);
                return false;
            }

            // Order number and order type come from attributes of Order. An AccessPanel process
            // starts with status NioScan, and every other type with OkScan.
            headData = new ProductionInterfaceRequest(workplaceHandler.Workplace,
                drarivexResponse.GetAttribute(orderElement, "ScanCode"),
                board,
                drarivexResponse.GetAttribute(orderElement, "OrderType"),
                testType == TestType.AccessPanel ? ProductionInterfaceProcessStatus.NioScan : ProductionInterfaceProcessStatus.OkScan,
                subBoards, string.Empty);

            // The request is stored on the handler before the clips are parsed, so a later
            // exception leaves Request new but ClipsToTest unchanged.
            workplaceHandler.Request = headData;

            // The clips are read from under the Board element.
            var clipsElement = drarivexResponse.GetElement("Clips", boardElement);
            var clipElements = drarivexResponse.GetElements("Clip", clipsElement)?.ToList();
            var clipsToTest = new List<Drarivex4ClipToTest>();
            foreach (var clipElement in clipElements)
            {
                // An LED attribute that is not an integer drops only that clip, with a warning;
                // for example, "12" is kept and "A1" is skipped.
                if (!int.TryParse(drarivexResponse.GetAttribute(clipElement, "Led"), out var led))
                {
                    Logger.Log(LogLevels.Warn, $"Ignoring clip - led is not a number. Value found: {drarivexResponse.GetAttribute(clipElement, "Led")}");
                    continue;
                }

                // A clip with no Workplaces element gets an empty workplace name, which
                // GetClipsToTest treats as valid at every workplace.
                var workplacesElement = drarivexResponse.GetElement("Workplaces", clipElement);
                if (workplacesElement is null)
                {
                    // if the element definition is missing, the clip is tested at every workplace
                    clipsToTest.Add(new Drarivex4ClipToTest(led, string.Empty));
                    continue;
                }

                // A clip gets one entry per distinct named workplace, and a blank name becomes
                // empty, so it applies everywhere. Duplicates are skipped; for example, LED 12
                // listed at W1, W1 and W2 gives (12,W1) and (12,W2). A Workplaces element with no
                // Workplace children adds no entry for that clip.
                var workplaceNames = drarivexResponse.GetElements("Workplace", workplacesElement)!.ToList().Select(workplace => drarivexResponse.GetAttribute(workplace, "Name"));
                foreach (var workplaceName in workplaceNames)
                {
                    var wpName = string.IsNullOrEmpty(workplaceName) ? string.Empty : workplaceName;

                    if (!clipsToTest.Any(kvp => kvp.Workplace == wpName && kvp.Led == led))
                    {
                        clipsToTest.Add(new Drarivex4ClipToTest(led, wpName));
                    }
                }
            }

            // The parsed list replaces the handler's previous clips in one assignment.
            workplaceHandler.ClipsToTest = clipsToTest;
            
            return true;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
            return false;
        }
    }

    /// <summary>
    /// The sender must be a workplace handler. HandleUnconfiguredClipsActionResponse also calls
    /// this directly, passing a handler as sender, to retry a start.
    /// </summary>
    private void WorkplaceHandler_ReadyStartTest(object? sender, ReadyStartTestEventArgs e)
    {
        if (sender is not Drarivex4WorkplaceHandler workplaceHandler)
        {
            Logger.Log(LogLevels.Error, "WorkplaceHandler not found.");
            return;
        }

        // Every true return from StartTest follows a successful parse, so headData is set here.
        // The sequence id from the event is passed through unchanged.
        if(StartTest(workplaceHandler, e, out var headData)) 
            OnTestStart(new ProductionInterfaceRequestEventArgs(headData!, e.SequenceId));
    }

    public bool ResetProcessStatus(string? workplace, TestType type, string board)
    {
        // Only the state is reset to Idle; the scan container and the parsed data are kept.
        // Returns false for an unknown workplace.
        var workplaceHandler = _workplaceHandlers!.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
        if (workplaceHandler == null) return false;
        
        workplaceHandler.State = ProcessStates.Idle;
        return true;
    }


    #region TestConnection
    /// <summary>
    /// Test connection, if connection can be established = success 
    /// </summary>
    /// <param name="error">Error message if connection couldn't be established</param>
    /// <returns>Flag if connection can be established</returns>
    public bool TestConnection(out string error)
    {
        error = string.Empty;

        var taskError = string.Empty;
        var success = false;

        // The connection attempt runs on a separate task with a fresh client, independent of the
        // handlers' connections, and the caller waits at most 5000 ms. After a timeout, the method
        // returns false while the task keeps running and may still set the captured locals.
        if (Task.Factory.StartNew(() =>
            {
                try
                {
                    taskError = string.Empty;

                    var client = Drarivex4WorkplaceHandler.CreateOpcClient(_settings.ConnectionString);
                    var connectResult = client.Connect();

                    // An ErrorCode of 0 means the connect succeeded; any other code reports the
                    // client's error text.
                    if (connectResult.ErrorCode == 0)
                    {
                        success = true;
                    }
                    else
                    {
                        success = false;
                        taskError = connectResult.ErrorText;
                    }
                    // Disconnect is skipped if Connect throws. The exception text then becomes the
                    // error and success stays false.
                    client.Disconnect();
                } 
                catch (Exception e)
                {
                    taskError = $"Connection failed.{e}";
                }
            }).Wait(5000))
        {
            error = taskError;
            return success;
        }

        error = "Connection test timed out";
        return false;
    }
    #endregion



    /// <summary>
    ///     Update process status (based on InProcess event provided by backend)
    /// </summary>
    public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
    {
        var sw = new Stopwatch();
        sw.Start();

        try
        {
            // A change that carries no test is logged and ignored.
            if (e.Test == null)
            {
                Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null");
                return;
            }

            var test = e.Test;
            
            if(!UpdateProcessStatus(test))
            {
                Logger.Log(LogLevels.Error, $"Error updating process status for workplace={test.Workplace}");
            }
        }
        finally
        {
            sw.Stop();
            Logger.Log(LogLevels.Debug, $"{nameof(OpcuaProcessor)}.{nameof(TestProcessor_TestChangedEvent)} - Duration: {sw.Elapsed}");
        }

        return;
    }

    /// <summary>
    ///     Update status of receiver - deprecated
    /// </summary>
    public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e) { }

    /// <summary>
    /// Unregister a client
    /// </summary>
    /// <param name="clientId">Id of the client to unregister</param>
    public void UnregisterClient(string? clientId)
    {
        var sw = new Stopwatch();
        sw.Start();

        try
        {
            // This early return still passes through finally, so the duration is logged.
            if (clientId == null) return;

            // The matching handlers are copied with ToList because they are removed from the list
            // inside the loop. Each one is unsubscribed, removed and then disposed.
            foreach (var wPHandler in _workplaceHandlers!.Where(wph => wph.ClientId.Equals(clientId)).ToList())
            {
                wPHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                wPHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                wPHandler.TestStart -= WorkplaceHandler_TestStart;
                wPHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                wPHandler.RequestAction -= WorkplaceHandler_RequestAction;

                _workplaceHandlers.Remove(wPHandler);
                wPHandler.Dispose();
            }

            return;
        }
        finally
        {
            sw.Stop();
            Logger.Log(LogLevels.Debug, $"{nameof(OpcuaProcessor)}.{nameof(UnregisterClient)} - Duration: {sw.Elapsed}");
        }
    }

    /// <summary>
    ///     Update process status to DRARIVEX - this implementation answers test sequence after test has been completed
    /// </summary>
    /// <param name="test">The current state of the test - object is null, if backend could not provide</param>
    /// <returns>Flag if executed successfully</returns>
    private bool UpdateProcessStatus(Test test)
    {
        if (test == null)
        {
            Logger.Log(LogLevels.Error, $"Test is null in UpdateProcessStatus");
            return false;
        }

        // check test object indicates live mode
        if (test.LiveMode) return true;

        var sw = new Stopwatch();
        sw.Start();

        try
        {
            // The handler is found by the test's workplace, not by client id.
            var workplaceHandler = _workplaceHandlers!.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {test.Workplace}");
                return false;
            }

            // check if test was cancelled or deleted
            if (test.Status == TestStatus.Canceled || test.Status == TestStatus.Deleted)
            {
                // send test was Unknown
                if (workplaceHandler.State != ProcessStates.Unknown)
                {
                    workplaceHandler.State = ProcessStates.Unknown;
                }
                // Canceled or deleted tests only mark the workplace Unknown and are not forwarded
                // to the handler.
                return true;
            }

            // All other test states are wrapped in a ProductionServerUpdate and handed to the
            // handler's Update.
            workplaceHandler.Update(new ProductionServerUpdate(test));

            return true;
        }
        finally
        {
            sw.Stop();
            Logger.Log(LogLevels.Debug, $"{nameof(OpcuaProcessor)}.{nameof(UpdateProcessStatus)} - Duration: {sw.Elapsed}");
        }
    }

    public void WriteClipLog(Test test) { }
    public void WriteClipsToTest(ExportTest exportTest)
    {
        // Requires an export whose information names a workplace. The export is only stored on the
        // matching handler here.
        if (exportTest?.Information == null || string.IsNullOrEmpty(exportTest.Information?.Workplace))
        {
            Logger.Log(LogLevels.Warn, "Unable to write clips to test - invalid argument");
            return;
        }

        // try to find workplace handler of current test 
        var workplaceHandler = _workplaceHandlers!.FirstOrDefault(wph => wph.Workplace.Equals(exportTest.Information.Workplace));
        if (workplaceHandler == null)
        {
            Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {exportTest.Information.Workplace}");
            return;
        }

        workplaceHandler.ExportTest = exportTest;
    }
    public void WriteErrorLog(Test test) { }
    #endregion

    #region IProductionServer
    public void SaveSettings()
    {
        // Takes the values edited in the view model, keeps them as the current settings and writes
        // them to the default folder.
        _settings = ViewModel.Save();
        SaveSettings(_settings);
    }

    public static void SaveSettings(Settings settings)
    {
        // The path is the default settings folder, then the product and service subfolders, then
        // the settings file name.
        SaveSettings(Path.Combine(DORLELIO.Library.Settings.SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName), settings);
    }

    public static void SaveSettings(string path, Settings settings)
    {
        try
        {
            // A write failure is reported either through the result's Exception or by throwing.
            // Both are logged and neither is rethrown.
            var result = DORLELIO.Library.Settings.SettingsBase.Write(settings, path);
            Logger.Log(LogLevels.Debug, $"Saved settings with result {result.Result}");

            if (result.Exception != null)
            {
                Logger.Log(LogLevels.Error, result.Exception);
            }
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
        }
    }
    private static Settings LoadSettings(out string error)
    {
        error = string.Empty;
        Settings settings;

        try
        {
            var defaultSettingsFile = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
            var result = DORLELIO.Library.Settings.SettingsBase.Read<Settings>(defaultSettingsFile);
            Logger.Log(LogLevels.Debug, $"Loaded settings with result {result.Result}");
            if (result.Exception != null)
            {
                Logger.Log(LogLevels.Error, result.Exception);
            }

            // A missing or unreadable file yields Settings.GetDefaults, so callers always receive
            // a settings object.
            settings = result.CurrentSettings ?? Settings.GetDefaults();

            // When version directories are off and no file exists at this path, the settings just
            // chosen are written there, so the next load finds them.
            if (!SettingsBase.UseVersionDirectories && !File.Exists(defaultSettingsFile))
            {
                SaveSettings(defaultSettingsFile, settings);
            }
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
            // If reading throws, the defaults come from SettingsBase.GetDefaults, and its own
            // error is logged too.
            settings = DORLELIO.Library.Settings.SettingsBase.GetDefaults<Settings>(out var exResult);
            if (exResult != null)
            {
                Logger.Log(LogLevels.Error, exResult);
            }
        }

        return settings;
    }

    public void UpdateSettings()
    {
        // Reloads from disk and refreshes the view model; unlike CheckSettingsChanged, this does
        // not push the settings to the handlers.
        _settings = LoadSettings(out _);
        ViewModel.Update(_settings);
    }

    public bool SendAnonymousObject(DataContainer data)
    {
        if (data == null)
        {
            Logger.Log(LogLevels.Warn, "Argument data is null");
            return false;
        }
        
        // Only license updates are handled, and other actions return true without effect. A
        // payload that deserializes to null returns false and changes nothing.
        if (data.ProcessAction == ProcessActions.UpdateLicenseInformation)
        {
            var licenseMessage = Helper.Deserialize<LicenseDetailsMessage>(data.Data);
            if (licenseMessage == null)
            {
                Logger.Log(LogLevels.Error, "License information is null");
                return false;
            }

            // Each registered handler receives the license, and then it is kept as the latest.
            foreach (var wph in _workplaceHandlers!)
            {
                wph.UpdateLicenseInformation(licenseMessage);
            }

            _licenseInformation = licenseMessage;
        }

        return true;
    }

    public Variant GetVariant(string workplace, string variant, string kskType, TestType testType)
    {
        // Builds the variant from the variant name and KSK type only.
        return new Variant(){Name = variant, KSKType = new OrderType{Name = kskType}};
    }

    public IEnumerable<Variant> GetVariants(string? clientId)
    {
        // Always returns an empty list.
        return new List<Variant>();
    }

    public bool SetClientSettings(string? clientId, ClientSettings settings)
    {
        // Looks the handler up by client id and applies only the scanner message configuration, to
        // that handler's scan container.
        var wph = _workplaceHandlers?.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
        if (wph == null)
        {
            Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for clientId {clientId}");
            return false;
        }

        wph.ScanContainer.UpdateConfiguration(settings.ScannerMessageConfiguration);
        return true;
    }

    public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
    {
        Logger.Log(LogLevels.Info, $"Received response for action {response.RequestAction} from client {response.ClientId}");
    
        // Responses are matched to handlers by client id, so a client whose workplace was first
        // registered by another client is not found.
        var workplaceHandler = _workplaceHandlers!.FirstOrDefault(wph => wph.ClientId.Equals(response.ClientId));
        if (workplaceHandler == null)
        {
            Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for client {response.ClientId}");
            return;
        }

        // User-interaction responses are treated here as answers to the unconfigured-clips dialog;
        // every other action goes to the handler.
        if (response.RequestAction == RequestActions.RequestUserInteraction)
        {
            HandleUnconfiguredClipsActionResponse(response, workplaceHandler);
            return;
        }

        workplaceHandler.ActionResponseReceived(response);
    }

    private void HandleUnconfiguredClipsActionResponse(ProductionInterfaceActionEventArgs response, Drarivex4WorkplaceHandler workplaceHandler)
    {
        try
        {
            // The state is set to Idle first, so the retry below passes StartTest's Idle check.
            // This also happens when the reply cannot be read.
            workplaceHandler.State = ProcessStates.Idle;

            if (!Helper.TryDeserialize<DialogMessage>(response?.Data?.Data, out var dialogMessage))
            {
                Logger.Log(LogLevels.Warn, "Invalid response format from client");
                return;
            }

            // When enabled, the file is written before the retry, using the dialog's user name and
            // a flag that is true when the operator chose to continue.
            if (_settings.UnconfiguredClipsSettings.CreateFileEnabled)
            {
                UnconfiguredClipsRequest.WriteUnconfiguredClipsFile(_settings.UnconfiguredClipsSettings,
                    workplaceHandler.UnconfiguredClipsRequest!, dialogMessage.Username, dialogMessage?.Result == false);
            }

            // A Result of false sets the one-shot flag that makes the retry skip the
            // unconfigured-clips check. Any other result retries with the check, which may prompt
            // again. The retry replays the stored ReadyStartTestEventArgs through
            // WorkplaceHandler_ReadyStartTest.
            if (dialogMessage?.Result == false)
            {
                // user decided to start test even with unconfigured clips!
                Logger.Log(LogLevels.Info, "Operator aborted - starting test with unconfigured clips");
                workplaceHandler.UnconfiguredClipsDialogCanceled = true;
            }

            // try to start test again!
            WorkplaceHandler_ReadyStartTest(workplaceHandler, workplaceHandler.UnconfiguredClipsRequest!.ReadyStartTestEventArgs);
            return;
        }
        catch (Exception e)
        {
            // Ignore exceptions - we must not fail here!
            Logger.Log(LogLevels.Error, e);
        }

    }

    /// <summary>
    /// Determine if a test result is ok or not. This was moved from backend to processors due to performance issues. 
    /// </summary>
    /// <param name="test">Test object</param>
    /// <returns>Flag if test is ok or not</returns>
    public bool CanTestBeFinished(Test test)
    {
        // Always reports that a test can be finished; no result check is made here.
        return true;
    }

    T? IProductionServer.GetValue<T>(BackendValueTypes type) where T : class
    {
        // Returns null for every requested value type.
        return default;
    }

    public void RegisterSession(string? clientId, ISessionProcessor session, ClientType clientType)
    {
        var sw = new Stopwatch();
        sw.Start();

        try
        {
            if (clientId == null) return;

            var wph = _workplaceHandlers!.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

            // A new session resets the client's scan container so scanning starts fresh; unknown
            // clients are ignored.
            wph?.ScanContainer.Reset(true);
        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Error, e);
        }
        finally
        {
            sw.Stop();
            Logger.Log(LogLevels.Debug, $"{GetType().Name}.{nameof(RegisterSession)} - Duration: {sw.Elapsed}");
        }
    }

    public void UnregisterSession(string? clientId, ISessionProcessor? session)
    {
        // Only logs the duration; nothing else happens when a session ends.
        var sw = new Stopwatch();
        sw.Start();

        try
        {
        }
        finally
        {
            sw.Stop();
            Logger.Log(LogLevels.Debug, $"{GetType().Name}.{nameof(UnregisterSession)} - Duration: {sw.Elapsed}");
        }
    }

    public void OperatorChanged(string? clientId, string? operatorName)
    {
        try
        {
            // Stores the operator name on the handler found by client id; empty ids and unknown
            // clients are ignored.
            if (string.IsNullOrEmpty(clientId)) return;

            var wph = _workplaceHandlers!.FirstOrDefault(wph => wph.ClientId.Equals(clientId));

            if (wph == null)
            {
                return;
            }

            wph.OperatorName = operatorName;
        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Error, e);
        }

    }
    #endregion
}
