/*
 * Connects tester workplaces to a remote host over TCP by exchanging `krosy` XML messages, and
 * exposes this as a production-server plug-in. Clients register per workplace as WorkplaceHandler
 * objects. When a handler raises ReadyStartTest, the processor requests working data from the
 * host, stores it on the handler and raises TestStart; GetClipsToTest later maps that data to LED
 * numbers through the backend. When a test finishes, TestProcessor_TestChangedEvent hands it to
 * UpdateProcessStatus, which either starts a follow-up empty test or sends the result back,
 * pairing a held clip test with its empty test. Init must run before any client registers, because
 * it creates the handler list that registration, lookup and scan handling read.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.Zallalor.Misc.Xml;
using DORLELIO.Cliptest.Interface.Zallalor.Model.Request.V_0_1;
using DORLELIO.Cliptest.Interface.Zallalor.Model.Result.V_0_1;
using ClipTest.Interface.Zallalor;
using DORLELIO.Cliptest.Interface.Zallalor.SettingsControl;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Interface.Zallalor
{
    /// <summary>
    /// Exported through MEF under the IProductionServer contract, so a composition container can
    /// find and create it without a direct reference.
    /// </summary>
    [Export(typeof(IProductionServer))]
    public class ZallalorProcessor : IProductionServer, IDisposable
    {
        /// <summary>
        /// Shared by SaveSettings and LoadSettings to build the settings path under the product and
        /// service folders.
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Interface.Zallalor.settings";

        #region Fields

        /// <summary>
        /// Current settings. LoadSettings and SaveSettings both replace the whole object.
        /// TestConnection, UpdateProcessStatus, WorkplaceHandler_ReadyStartTest and SendData read
        /// it for host, port, simulation flag, timeouts and the answer end marker.
        /// </summary>
        private Settings _settings;
        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Created lazily by ViewModel or UiElement, whichever runs first; both check this field,
        /// so they share one instance and one SettingsChanged subscription.
        /// </summary>
        private SettingsViewModel _viewModel;
        /// <summary>
        /// View built once by UiElement and returned on every later read.
        /// </summary>
        private UserControl _uiControl;

        /// <summary>
        /// Supplied by Init and used for clip lookup, clip logging and variant listing; set to null
        /// by Dispose.
        /// </summary>
        private IBackend _backend;
        /// <summary>
        /// Running request ID written into each message header. It is post-incremented for every
        /// worklist request and every result send, and wrapped back to 1 only in
        /// WorkplaceHandler_ReadyStartTest.
        /// </summary>
        private int _requestId;
        /// <summary>
        /// One handler per workplace, looked up by Workplace for tests and scans and by ClientId
        /// for unregistering and sessions. Init creates it and Dispose clears it and sets it to
        /// null.
        /// </summary>
        private List<WorkplaceHandler> _workplaceHandlers;

        #endregion

        #region Properties

        /// <summary>
        /// Reported as the interface name by GetInfo and GetStatus.
        /// </summary>
        public string Name => "CONTOSO WIRING";

        #endregion

        #region Events

        /// <summary>
        /// Raised in two places: after working data arrives from the host, and when a finished clip
        /// test calls for a follow-up empty test.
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
        /// Relays the view model's own SettingsChanged event to listeners of this processor.
        /// </summary>
        public event EventHandler<EventArgs> SettingsChanged;
        protected void OnSettingsChanged(EventArgs e)
        {
            SettingsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Carries the client ID, a time stamp, a level and a message for failures in host
        /// exchange, scan handling and test start. Most messages point to the log for details.
        /// </summary>
        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;
        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            ErrorOccured?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;

        #endregion

        #region Setup/Settings

        /// <summary>
        /// On first access it creates the view model and subscribes the relay handler. Later reads
        /// return the same instance, so the relay is attached only once.
        /// </summary>
        private SettingsViewModel ViewModel
        {
            get
            {
                if (_viewModel != null)
                    return _viewModel;

                _viewModel = new SettingsViewModel();
                _viewModel.SettingsChanged += _viewModel_SettingsChanged;

                return _viewModel;
            }
        }

        /// <summary>
        /// Creates the view model on first use, the same way ViewModel does. It then builds the
        /// view once, binds it to the view model, and gives the view model a back-reference to it
        /// through View.
        /// </summary>
        public UserControl UiElement
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = new SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                }

                if (_uiControl == null)
                {
                    var c = new SettingsView { DataContext = _viewModel };
                    _viewModel.View = c;
                    _uiControl = c;
                }

                return _uiControl;
            }
        }

        /// <summary>
        /// Always true, so callers may always ask GetClipsToTest for the clips to test.
        /// </summary>
        public bool ClipsToTestAvailable { get { return true; } }

        /// <summary>
        /// Explicit interface member that returns the typed control as a plain object.
        /// </summary>
        object IProductionServer.UiElement => UiElement;

        /// <summary>
        /// Ignores the backend argument; it reloads settings from disk and pushes them into the
        /// view model.
        /// </summary>
        public void CheckSettingsChanged(IBackend backend) => UpdateSettings();

        public void OperatorChanged(string clientId, string operatorName) { }

        /// <summary>
        /// Copies the client IDs into a list first, because UnregisterClient removes entries from
        /// the list being read. The null-conditional makes the call a no-op before Init or after
        /// Dispose.
        /// </summary>
        public void UnregisterAllClients() => _workplaceHandlers?.Select(x => x.ClientId).ToList().ForEach(UnregisterClient);

        /// <summary>
        /// Always returns true. The error argument only receives what LoadSettings sets, which is
        /// always an empty string, because load failures are logged and replaced by defaults.
        /// </summary>
        public bool Init(IBackend backend, out string error)
        {
            error = string.Empty;

            LoadSettings(out error);

            _backend = backend;

            // A new list on each call, so any handlers registered before a repeated Init are
            // dropped.
            _workplaceHandlers = new List<WorkplaceHandler>();

            return true;
        }

        public void SaveSettings()
        {
            // Builds an absolute path under SettingsBase.DefaultFolder.
            string path = Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
            SaveSettings(path);
        }

        public void SaveSettings(string path)
        {
            try
            {
                // The saved values come from the view model, and they replace _settings, so the
                // in-memory settings follow the UI state rather than the last loaded file.
                _settings = ViewModel.Save();

                // Write reports its outcome through Result and Exception instead of throwing; an
                // exception is logged and not rethrown. Any exception that is thrown reaches the
                // catch below, which only logs it.
                var result = SettingsBase.Write(_settings, path);
                Logger.Log(LogLevels.Trace, $"Saved settings with result {result.Result}");
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        /// <summary>
        /// Reads the settings file and falls back to defaults in two cases: when the read returns
        /// no settings, and when anything throws. Callers never see an error.
        /// </summary>
        private void LoadSettings(out string error)
        {
            error = string.Empty;

            try
            {
                // Relative path: SettingsBase.Read resolves it, and the existence check below
                // prefixes DefaultFolder itself.
                string path = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);

                var result = SettingsBase.Read<Settings>(path);
                Logger.Log(LogLevels.Trace, $"Loaded settings with result {result.Result}");
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception);
                }
                // A read that yields nothing, such as a missing or unreadable file, leaves the
                // defaults from Settings.GetDefaults in place.
                _settings = result.CurrentSettings ?? Settings.GetDefaults();

                // Writes a settings file only when version directories are off and no file exists
                // under the default folder. The written content comes from the view model through
                // SaveSettings.
                if (!SettingsBase.UseVersionDirectories && !File.Exists(Path.Combine(SettingsBase.DefaultFolder, path)))
                {
                    SaveSettings(path);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                // Second fallback after an exception, taken from SettingsBase; its own error is
                // logged as well.
                _settings = SettingsBase.GetDefaults<Settings>(out var exception);
                if (exception != null)
                {
                    Logger.Log(LogLevels.Fatal, exception);
                }
            }
        }

        private void _viewModel_SettingsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(e);
        }

        #endregion

        /// <summary>
        /// Every read makes a fresh connection attempt through TestConnection unless simulation is
        /// enabled.
        /// </summary>
        public bool IsConnected => TestConnection(out _);

        /// <summary>
        /// In simulation mode it returns true without touching the network. Otherwise it tries a
        /// TCP connect to the configured host and port. The finally block logs the duration
        /// whatever the outcome.
        /// </summary>
        public bool TestConnection(out string error)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                error = string.Empty;
                // The short-circuit skips the network test entirely while simulating, and error
                // stays empty.
                return _settings.SimulationEnabled || TestConnection(_settings.Host, _settings.Port, out error);
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(ZallalorProcessor)}.{nameof(TestConnection)} - Duration: {stopwatch.Elapsed}");
            }
        }

        /// <summary>
        /// Adds or updates the handler for the workplace named in the client settings. A null
        /// client ID or null settings returns before the try, so no duration is logged. Handlers
        /// are matched by workplace, not by client: if client B registers workplace W1 after client
        /// A, A's handler receives B's settings but keeps ClientId A, and a later
        /// UnregisterClient("B") removes nothing.
        /// </summary>
        public void RegisterClient(string clientId, Base.ClientSettings.ClientSettings settings)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            if (clientId == null)
                return;

            if (settings == null)
                return;

            try
            {
                var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(settings.Processing.Workplace));
                if (workplaceHandler != null)
                {
                    workplaceHandler.UpdateSettings(settings);
                }
                else
                {
                    workplaceHandler = new WorkplaceHandler(clientId, settings);
                    // This subscription drives the worklist request; UnregisterClient removes it
                    // before dropping the handler.
                    workplaceHandler.ReadyStartTest += WorkplaceHandler_ReadyStartTest;

                    _workplaceHandlers.Add(workplaceHandler);
                }
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(ZallalorProcessor)}.{nameof(RegisterClient)} - Duration: {stopwatch.Elapsed}");
            }
        }

        /// <summary>
        /// Removes every handler whose ClientId matches. A null ID returns inside the try, so the
        /// duration is still logged.
        /// </summary>
        public void UnregisterClient(string clientId)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                if (clientId == null)
                    return;

                // ToList takes a snapshot, so removing from _workplaceHandlers does not disturb
                // the enumeration.
                foreach (var handler in _workplaceHandlers.Where(wph => wph.ClientId.Equals(clientId)).ToList())
                {
                    handler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;

                    _workplaceHandlers.Remove(handler);
                }
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(ZallalorProcessor)}.{nameof(UnregisterClient)} - Duration: {stopwatch.Elapsed}");
            }
        }

        /// <summary>
        /// Acts only on Finished tests; every other status returns true without change. It returns
        /// false when no handler matches the test's workplace or when anything throws.
        /// </summary>
        private bool UpdateProcessStatus(Test test)
        {
            try
            {
                switch (test.Status)
                {
                    case TestStatus.Finished:
                        var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));
                        if (workplaceHandler == null)
                        {
                            Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + test.Workplace);
                            return false;
                        }

                        // synchronize the send of the clip test result to krosy (signal sent in method WorkplaceHandler_ReadyStartTest via event ReadyStartTest)
                        if (test.Type == TestType.ClipTest && workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                        {
                            workplaceHandler.PreviousClipTest = test; // clip test result is stored till empty test arrives

                            // The container's test type becomes EmptyTest, so the request built on
                            // the next line and any later worklist request carry the empty test
                            // type.
                            workplaceHandler.ScanContainer.TestType = TestType.EmptyTest;

                            // The order number fills both order-related arguments, and the board
                            // title comes from the finished clip test.
                            var request = new ProductionInterfaceRequest(workplaceHandler.Workplace, (string)workplaceHandler.ScanContainer.OrderNumber, test.Board.Title, (string)workplaceHandler.ScanContainer.OrderNumber, workplaceHandler.ScanContainer.TestType);
                            // Passes true for the empty-test flag, since this branch runs only
                            // when the setting is on. The test's custom scans are forwarded, with
                            // each value used for both Scan arguments.
                            OnTestStart(new ProductionInterfaceRequestEventArgs(request, true, test.SequenceId, test.CustomScans?.Select(cs => new Scan(cs, cs))));
                        }
                        else
                        {
                            // The container is reset with the finished test's sequence ID before
                            // the result goes out, so a new scan sequence can start.
                            workplaceHandler.ScanContainer.Reset(test.SequenceId);
                            // Trace: a clip test finishes with the setting on and is held. Its
                            // empty test then finishes, lands here, and both go out in one message
                            // with two segments, after which the held test is cleared. A test
                            // without a held partner goes out alone. The send is started without
                            // awaiting it, so this method returns before the host has answered,
                            // and send errors are only logged inside SendResultToKrosy.
                            if (workplaceHandler.PreviousClipTest != null && test.Type == TestType.EmptyTest)
                            {
                                SendResultToKrosy(_settings.Host, _settings.Port, _settings.SimulationEnabled, workplaceHandler.PreviousClipTest, test, _requestId++, workplaceHandler);
                                workplaceHandler.PreviousClipTest = null;
                            }
                            else
                            {
                                SendResultToKrosy(_settings.Host, _settings.Port, _settings.SimulationEnabled, test, null, _requestId++, workplaceHandler);
                            }
                        }
                        break;
                    case TestStatus.Idle:
                        break;
                    case TestStatus.Created:
                        break;
                    case TestStatus.Running:
                        break;
                    case TestStatus.Error:
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return false;
            }
        }

        /// <summary>
        /// Resets the scan container of the named workplace; newStatus is not read. The
        /// null-conditional on the list avoids a crash before Init.
        /// </summary>
        public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
        {
            var workplaceHandler = _workplaceHandlers?.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + workplace);
                return;
            }

            workplaceHandler.ScanContainer?.Reset();
        }

        /// <summary>
        /// Runs when a handler has a complete scan sequence: request a worklist, validate it, store
        /// it on the handler, then raise TestStart. It is async void, so every failure is handled
        /// by the catch below instead of reaching the caller.
        /// </summary>
        private async void WorkplaceHandler_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            var workplaceHandler = sender as WorkplaceHandler;
            if (workplaceHandler == null)
            {
                Logger.Log(LogLevels.Error, "WorkplaceHandler not found.");
                return;
            }

            try
            {
                // Keeps the header ID within range. For example, 999997 is kept, used and becomes
                // 999998; on the next run 999998 is replaced by 1 before use.
                _requestId = _requestId > 999997 ? 1 : _requestId;

                // request a worklist from krosy
                krosy workingRequestResult = await SendRequestToKrosy(_settings.Host, _settings.Port, (string)workplaceHandler.ScanContainer.OrderNumber, DateTime.Now, workplaceHandler, _settings.SimulationEnabled, _requestId++);
                // Null covers a failed send, a non-XML answer and XML that is not a `krosy`
                // message. Resetting the container makes the operator start the scan sequence
                // again.
                if (workingRequestResult == null)
                {
                    Logger.Log(LogLevels.Error, "Bad response from krosy");
                    workplaceHandler.ScanContainer?.Reset();
                    return;
                }

                // The body item can hold other message types, so only workingData is accepted. A
                // missing body or visualControl throws here, and the catch handles it.
                var workingData = workingRequestResult.body.visualControl.Item as workingData;
                if (workingData == null)
                {
                    Logger.Log(LogLevels.Error, "Bad response from krosy - content is not valid workingData");
                    workplaceHandler.ScanContainer?.Reset();
                    return;
                }
                // Kept on the handler for GetClipsToTest to read when the backend asks which clips
                // to test.
                workplaceHandler.WorkingData = workingData;

                // start the clip test through backend
                var request = new ProductionInterfaceRequest(workplaceHandler.Workplace, (string)workplaceHandler.ScanContainer.OrderNumber, workingData.kfb, (string)workplaceHandler.ScanContainer.OrderNumber, workplaceHandler.ScanContainer.TestType);
                // The kfb value from the working data becomes the board name for the backend. The
                // empty-test setting is passed on so the backend knows a follow-up test may come.
                OnTestStart(new ProductionInterfaceRequestEventArgs(request, workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest, e.SequenceId, e.CustomScans));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                // Reports the failure to the client at Warn level and resets the container, so no
                // half-started sequence remains.
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, $"{ex}"));
                workplaceHandler.ScanContainer?.Reset();
            }
        }

        /// <summary>
        /// Maps every clip in the stored working data to its backend LED number, in working-data
        /// order. For example, idents "A" then "B", with backend LEDs 3 and 7, give [3, 7]. If any
        /// ident is missing the whole result is an empty list. Board and ksk only select the
        /// backend clips; filterClipsByWorkplace is not read.
        /// </summary>
        public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
        {
            try
            {
                var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
                if (workplaceHandler == null)
                {
                    Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + workplace);
                    return new List<int>();
                }

                if (workplaceHandler.WorkingData == null)
                {
                    Logger.Log(LogLevels.Error, "WorkingData not available for workplace " + workplace);
                    return new List<int>();
                }

                var result = new List<int>();
                var clips = _backend.GetClipsOnBoard(board, ksk);
                foreach (clipList clipList in workplaceHandler.WorkingData.component)
                {
                    foreach (clipListClip clipListClip in clipList.clip)
                    {
                        // Matches by backend Description against the working-data ident and takes
                        // the first match.
                        var clip = clips.FirstOrDefault(bc => bc.Description == clipListClip.ident);
                        if (clip == null)
                        {
                            Logger.Log(LogLevels.Error, "Clip " + clipListClip.ident + " not found in backend");
                            return new List<int>();
                        }

                        result.Add(clip.LED);
                    }
                }

                return result;
            }
            catch (Exception exc)
            {
                Logger.Log(LogLevels.Error, exc);
                return new List<int>();
            }
        }

        public void WriteErrorLog(Test test)
        {
            // not implemented as not required
        }

        public void WriteClipLog(Test test)
        {
            // Wraps the test in an ExportTest and hands it to the backend's clip log.
            _backend.WriteClipLog(new Base.XMLExport.ExportTest(test));
        }

        public void WriteClipsToTest(Base.XMLExport.ExportTest exportTest)
        {
            // not implemented as not required
        }

        #region EventHandler
        /// <summary>
        /// Entry point for test changes. A null test is logged and ignored; otherwise the work goes
        /// to UpdateProcessStatus, and a false result is logged with the workplace.
        /// </summary>
        public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                if (e.Test == null)
                {
                    Logger.Log(LogLevels.Error, $"Error processing test changes - test argument is null");
                    return;
                }

                var test = e.Test;

                if (!UpdateProcessStatus(test))
                {
                    Logger.Log(LogLevels.Error, $"Error updating process status for workplace={test.Workplace}");
                    return;
                }
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(ZallalorProcessor)}.{nameof(TestProcessor_TestChangedEvent)} - Duration: {stopwatch.Elapsed}");
            }
        }

        public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
        {
            // not needed because test state is evaluated when tester is in standstill
        }
        #endregion

        public bool ResetProcessStatus(string workplace, TestType type, string board)
        {
            // not implemented as not required
            return true;
        }

        /// <summary>
        /// Builds an info element with connection state, name, registered workplaces and assembly
        /// identity. State triggers a real connection attempt unless simulating. If a step throws,
        /// the elements added before it are still returned.
        /// </summary>
        public XElement GetInfo()
        {
            var xelem = new XElement("ProductionServerInterface");
            try
            {
                xelem.Add(new XElement("State", $"{this.TestConnection(out string error)}"));
                xelem.Add(new XElement("Name", Name ?? ""));
                // Workplaces are joined with "|", for example "W1|W2", taken from each handler's
                // current settings.
                xelem.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace))));

                AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
                xelem.Add(new XElement("AssemblyName", assemblyName.Name));
                xelem.Add(new XElement("AssemblyVersion", assemblyName.Version));
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }

            return xelem;
        }

        /// <summary>
        /// Reports connection state and registered workplaces. IsConnected attempts a connection
        /// each call. On any exception, Status becomes false and the exception text is added as an
        /// error detail.
        /// </summary>
        public StatusMessage GetStatus()
        {
            var status = new StatusMessage
            {
                Name = Name,
                Description = StatusMessageDescriptions.ProductionInterface
            };

            try
            {
                status.Status = IsConnected;
                status.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.KrosyWorkplaces,
                    Value = string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace)) ?? ""
                });

                return status;
            }
            catch (Exception e)
            {
                status.Status = false;
                status.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.ErrorMessage,
                    Value = $"{e}"
                });

                return status;
            }
        }

        /// <summary>
        /// Feeds one scan into the workplace's scan container and returns the next expected scan.
        /// An unknown workplace is checked before a null message. With checkScanOrder set, the scan
        /// is accepted only if its MessageSettingId equals the Id of the scan GetNextScanInSequence
        /// expects. A mismatch returns an error together with the expected scan and leaves the
        /// container untouched.
        /// </summary>
        public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
        {
            try
            {
                Logger.Log(LogLevels.Trace, $"Scan received: {scanMessage?.Data} of type {scanMessage?.MessageType}");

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

                if (!checkScanOrder)
                {
                    workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);
                    // The returned scan is asked for after the message is handled, so it reflects
                    // the updated container.
                    return new ReturnContainer(ResultCode.Ok, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
                }
                else
                {
                    var nextExpectedScan = workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage);
                    if (nextExpectedScan.Id != scanMessage.MessageSettingId)
                    {
                        return new ReturnContainer(ResultCode.Error, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {nextExpectedScan.MessageType}", nextExpectedScan);
                    }
                    else
                    {
                        workplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);
                        return new ReturnContainer(ResultCode.Ok, workplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
                    }
                }
            }
            catch (Exception exc)
            {
                // The client gets a short message that points to the log, while the full exception
                // is logged and also returned in the container.
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, $"An error occured for scan {scanMessage?.Data}. Please refer to the production server log file for details."));
                Logger.Log(LogLevels.Fatal, exc);
                return new ReturnContainer(ResultCode.Error, $"{exc}");
            }
        }

        /// <summary>
        /// Reloads from disk first, then refreshes the view model, so the UI shows the file's
        /// values.
        /// </summary>
        public void UpdateSettings()
        {
            LoadSettings(out string error);

            ViewModel.Update(_settings);
        }

        public bool SendAnonymousObject(DataContainer data)
        {
            return true;
        }

        /// <summary>
        /// Only clip tests get the requested name; any other test type gets a new Variant with its
        /// default values.
        /// </summary>
        public Variant GetVariant(string clientId, string variantName, string kskType, TestType testType)
        {
            var result = new Variant();

            if (testType == TestType.ClipTest)
            {
                result.Name = variantName;
            }

            return result;
        }

        /// <summary>
        /// Returns the backend's full variant list; clientId is not read.
        /// </summary>
        public IEnumerable<Variant> GetVariants(string clientId)
        {
            var result = _backend.GetVariants();

            return result;
        }

        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            // not implemented as not required
        }

        public bool CanTestBeFinished(Test test)
        {
            return true;
        }

        /// <summary>
        /// Builds the envelope shared by worklist requests and result messages. The header holds
        /// the request ID, this machine's name, its IPv4 and MAC addresses from Helper, and the
        /// target host name. The body gets an empty visualControl whose Item the caller fills.
        /// </summary>
        public static krosy CreateGeneralMessage(string host, int requestId)
        {
            krosy requestMessage = new krosy();

            krosyHeader header = new krosyHeader();
            header.requestID = requestId;
            header.sourceHost = new krosyHeaderSourceHost()
            {
                hostname = Environment.MachineName,
                ipAddress = Helper.GetLocalIPAddress(AddressFamily.InterNetwork),
                macAddress = Helper.GetMACAddress(),
            };
            header.targetHost = new krosyHeaderTargetHost()
            {
                hostname = host
            };
            requestMessage.header = header;

            krosyBody body = new krosyBody();
            body.visualControl = new krosyBodyVisualControl();
            requestMessage.body = body;

            return requestMessage;
        }

        /// <summary>
        /// Asks the host for working data for one scanned order and returns the parsed reply, or
        /// null. Three steps can fail: the send, XML parsing and `krosy` deserialization. Each logs
        /// the details and raises ErrorOccured with a short message. The outer catch only logs.
        /// </summary>
        private async Task<krosy> SendRequestToKrosy(string host, int port, string scan, DateTime scanTimeStamp, WorkplaceHandler workplaceHandler, bool simulate, int requestId)
        {
            try
            {
                krosy requestMessage = CreateGeneralMessage(host, requestId);

                workingRequest wr = new workingRequest();
                wr.device = workplaceHandler.Workplace;
                wr.intksk = scan;
                // The "s" format gives a sortable local time like yyyy-MM-ddTHH:mm:ss with no
                // offset.
                wr.scanned = scanTimeStamp.ToString("s");

                requestMessage.body.visualControl.Item = wr;

                // A null serialization result reaches SendData as null, which rejects it unless
                // simulation is on.
                var result = await SendData(host, port, Helper.Serialize(requestMessage, true)?.ToString(), simulate, workplaceHandler.ClientId);
                if (!result.Key)
                {
                    Logger.Log(LogLevels.Warn, $"Bad response from {host}:{port}. {result.Value}");
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, $"Bad response from {host}:{port}. See production server log file for details."));
                    return null;
                }

                XElement xresponse;
                try
                {
                    xresponse = XElement.Parse(result.Value);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Warn, $"Received data from {host}:{port} is no valid xml. {result.Value}", ex);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, $"Received data from {host}:{port} is no valid xml. See production server log file for details."));
                    return null;
                }

                try
                {
                    // A null result also raises the error event, but null is returned either way,
                    // so the caller sees the same outcome as in the other failure paths.
                    var response = Helper.Deserialize<krosy>(xresponse);
                    if (response == null)
                    {
                        Logger.Log(LogLevels.Warn, $"Received xml from {host}:{port} is not of type krosy. {xresponse}");
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, $"Received xml from {host}:{port} is not of type krosy. See production server log file for details."));
                    }
                    return response;
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Warn, $"Received xml from {host}:{port} is not of type krosy. {xresponse}", ex);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Warn, $"Received xml from {host}:{port} is not of type krosy. See production server log file for details."));
                    return null;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
                return null;
            }
        }

        /// <summary>
        /// Builds the result body. The clip list comes from the clip test alone: disabled and
        /// unused clips are skipped, the rest are sorted by LED, and they are numbered from 1. For
        /// example, LEDs 5, 2 and 9 (unused) give LED 2 as index 1 and LED 5 as index 2. A clip
        /// counts as passed when its state is Ok or False.
        /// </summary>
        private static workingResult CreateResultMessage(Test clipTest, Test emptyTest)
        {
            var clipResults = new List<clipResultListClipResult>();
            int index = 1;
            foreach (var clip in clipTest.Board.Clips.Where(c => c.TestState != ClipTestState.Disabled && c.TestState != ClipTestState.Unused).OrderBy(c => c.LED).ToList())
            {
                var clipResult = new clipResultListClipResult()
                {
                    index = index,
                    ident = clip.Description,
                    result = clip.TestState == ClipTestState.Ok || clip.TestState == ClipTestState.False || clip.TestState == ClipTestState.Disabled
                };
                clipResults.Add(clipResult);
                index++;
            }

            // The clip test is always segment 1; an empty test, when present, is renumbered to 2,
            // so the count is 1 or 2.
            var segmentResults = new List<segmentResultListSegmentResult>()
            {
                TestToKrosyResult(clipTest)
            };
            if (emptyTest != null)
            {
                var emptyTestResult = TestToKrosyResult(emptyTest);
                emptyTestResult.index = 2;
                segmentResults.Add(emptyTestResult);
            }

            // The overall result, scan time and result time come only from the clip test; an empty
            // test only adds its segment. intksk is null when the test has no KSK.
            var result = new workingResult()
            {
                device = clipTest.Workplace,
                intksk = clipTest.KSK?.Name,
                scanned = clipTest.StartTime,
                result = clipTest.Result == TestResult.IO,
                resultTime = clipTest.FinishTime,
                resultTimeSpecified = true,
                sequencerResult = new sequencerResult()
                {
                    segmentResultList = new segmentResultList()
                    {
                        count = segmentResults.Count,
                        segmentResult = segmentResults.ToArray()
                    }
                },
                componentResult = new componentResult()
                {
                    clipResultList = new clipResultList()
                    {
                        count = clipResults.Count,
                        clipResult = clipResults.ToArray()
                    }
                }
            };

            return result;
        }

        /// <summary>
        /// Turns one test into a single segment with index 1 and name "1". It holds one sequence
        /// list with an entry per enabled clip, in LED order and numbered from 1, and each entry's
        /// reference is the same number as text.
        /// </summary>
        private static segmentResultListSegmentResult TestToKrosyResult(Test test)
        {
            var clipSequenceResults = new List<segmentResultListSegmentResultSequenceResultListSequenceResult>();
            int index = 1;
            foreach (var clip in test.Board.Clips.Where(c => c.TestState != ClipTestState.Disabled && c.TestState != ClipTestState.Unused).OrderBy(c => c.LED).ToList())
            {
                var clipSequenceResult = new segmentResultListSegmentResultSequenceResultListSequenceResult()
                {
                    compType = compType.clip, // slot is currently not supported
                    objGroup = "1", // currently only one slot available
                    objPos = clip.Description, // do not use uuid as this is not processed correctly on krosys side: this is the identifier of a real product and not from a test system
                    index = index,
                    reference = index.ToString(),
                    measType = test.Type == TestType.EmptyTest ? "empty" : "default", // not supported measTypes: odd|even|single
                    result = clip.TestState == ClipTestState.Ok || clip.TestState == ClipTestState.False || clip.TestState == ClipTestState.Disabled
                };
                clipSequenceResults.Add(clipSequenceResult);
                index++;
            }

            var sequenceResultLists = new List<segmentResultListSegmentResultSequenceResultList>()
            {
                new segmentResultListSegmentResultSequenceResultList()
                {
                    count = clipSequenceResults.Count.ToString(), // currently only one slot available
                    sequenceResult = clipSequenceResults.ToArray()
                }
            };

            var segmentResult = new segmentResultListSegmentResult()
            {
                index = 1,
                name = "1", // currently only one slot available
                result = test.Result == TestResult.IO,
                resultTime = test.FinishTime,
                resultTimeSpecified = true,
                sequenceResultList = sequenceResultLists.ToArray()
            };

            return segmentResult;
        }

        /// <summary>
        /// Sends a finished result. The host's reply is awaited but not examined, and failures are
        /// only logged. A null handler gives a null client ID for any error event raised in
        /// SendData.
        /// </summary>
        private async Task SendResultToKrosy(string host, int port, bool simulate, Test clipTest, Test emptyTest, int requestId, WorkplaceHandler workplaceHandler)
        {
            try
            {
                krosy resultMessage = CreateGeneralMessage(host, requestId);
                resultMessage.body.visualControl.Item = CreateResultMessage(clipTest, emptyTest);

                await SendData(host, port, Helper.Serialize(resultMessage, true)?.ToString(), simulate, workplaceHandler?.ClientId);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        /// <summary>
        /// Returns a pair of success and text. In simulation it returns the content of
        /// workingData.xml in the application base folder, whatever the request, so result sends in
        /// simulation also "receive" that file. Otherwise it sends the ASCII request over a new TCP
        /// connection and collects the answer in chunks. It reports success even when the end
        /// marker never arrives.
        /// </summary>
        private async Task<KeyValuePair<bool, string>> SendData(string host, int port, string request, bool simulate, string clientId)
        {
            string answer = string.Empty;
            try
            {
                Logger.Log(LogLevels.Trace, $"Sending message to {host}:{port} with content: {request}");

                if (simulate)
                {
                    string filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "workingData.xml");
                    if (!File.Exists(filename))
                    {
                        var error = $"File {filename} does not exist";
                        Logger.Log(LogLevels.Warn, error);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, error));
                        return new KeyValuePair<bool, string>(false, error);
                    }

                    answer = XElement.Load(filename).ToString();
                    Logger.Log(LogLevels.Debug, "Received message from file " + filename + " with content: " + answer);
                    return new KeyValuePair<bool, string>(true, answer);
                }

                // This check comes after the simulation branch, so simulation never rejects an
                // empty request.
                if (string.IsNullOrEmpty(request))
                {
                    var error = "Request is null";
                    Logger.Log(LogLevels.Warn, error);
                    return new KeyValuePair<bool, string>(false, error);
                }

                var tcpClient = new TcpClient();
                // Both timeouts are in milliseconds from settings. A read that exceeds
                // ReceiveTimeout throws an IOException, and the first catch below turns it into a
                // failed result.
                tcpClient.ReceiveTimeout = _settings.ReceiveTimeoutMs;
                tcpClient.SendTimeout = _settings.SendTimeoutMs;
                tcpClient.Connect(host, port);

                // ASCII encoding turns any non-ASCII character into '?'.
                var binaryData = Encoding.ASCII.GetBytes(request);

                using (var stream = tcpClient.GetStream())
                {
                    stream.Write(binaryData, 0, binaryData.Length);
                    Logger.Log(LogLevels.Debug, $"Sent message to {host}:{port} with content: {request}");

                    // Short pause before the first read to give the host time to answer.
                    await Task.Delay(TimeSpan.FromMilliseconds(100));

                    // Each read takes up to 8192 bytes, and the chunks are appended to answer as
                    // they arrive.
                    binaryData = new Byte[8192];
                    int counter = 0;
                    while (!answer.Contains(_settings.KrosyAnswerEndIdentifier))
                    {
                        // Caps the loop at six reads: counter goes 0 to 5 across the reads, and
                        // the seventh check breaks. If the marker arrives in the third chunk, the
                        // loop ends after three reads.
                        if (counter > 5)
                        {
                            Logger.Log(LogLevels.Warn, "Received insufficient or invalid data");
                            break;
                        }

                        Int32 bytes = stream.Read(binaryData, 0, binaryData.Length);
                        // Zero bytes means the peer closed the connection, so whatever was
                        // received so far is returned as a success.
                        if (bytes == 0)
                        {
                            Logger.Log(LogLevels.Warn, $"Connection was closed by {host}:{port}");
                            break;
                        }

                        var dataReceived = Encoding.ASCII.GetString(binaryData, 0, bytes);
                        Logger.Log(LogLevels.Trace, $"Received {bytes} bytes");

                        answer += dataReceived;

                        await Task.Delay(TimeSpan.FromMilliseconds(100));

                        counter++;
                    }

                    Logger.Log(LogLevels.Debug, $"Received message from {host}:{port} with content: {answer}");

                    stream.Close();
                }

                tcpClient.Close();

                return new KeyValuePair<bool, string>(true, answer);
            }
            catch (IOException ex)
            {
                Logger.Log(LogLevels.Error, $"Error sending or receiving data. Received data is [{answer}]", ex);
                return new KeyValuePair<bool, string>(false, $"Error sending or receiving data. See production server log file for details.");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);

                return new KeyValuePair<bool, string>(false, $"Exception occured while sending data to {host}:{port}. {ex}");
            }
        }

        /// <summary>
        /// Opens and closes a TCP connection to test reachability. Any exception yields false with
        /// the host, port and exception in error. The finally block closes the client again on
        /// every path.
        /// </summary>
        public static bool TestConnection(string host, int port, out string error)
        {
            var tcpClient = new TcpClient();
            try
            {
                error = string.Empty;
                tcpClient.Connect(host, port);
                tcpClient.Close();
                return true;
            }
            catch (SocketException ex)
            {
                error = $"Connection to {host}:{port} failed. {ex}";
                Logger.Log(LogLevels.Error, ex);
                return false;
            }
            catch (Exception ex)
            {
                error = $"Connection to {host}:{port} failed. {ex}";
                Logger.Log(LogLevels.Error, ex);
                return false;
            }
            finally
            {
                tcpClient.Close();
            }
        }

        /// <summary>
        /// Returns default(T) for every value type requested.
        /// </summary>
        T IProductionServer.GetValue<T>(BackendValueTypes type)
        {
            // not implemented as not required
            return default;
        }

        /// <summary>
        /// A new session resets the scan container of the handler with this client ID. An unknown
        /// or null ID does nothing, and session and clientType are not read.
        /// </summary>
        public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                if (clientId == null)
                    return;

                var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
                if (workplaceHandler == null)
                    return;

                workplaceHandler.ScanContainer.Reset();
            }
            catch (Exception exc)
            {
                Logger.Log(LogLevels.Error, exc);
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{nameof(RegisterSession)} - Duration: {stopwatch.Elapsed}");
            }
        }

        /// <summary>
        /// Only logs the duration; no session state is kept here.
        /// </summary>
        public void UnregisterSession(string clientId, ISessionProcessor session)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                // no need to unregister in any session-related lists or dictionaries
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{nameof(UnregisterSession)} - Duration: {stopwatch.Elapsed}");
            }
        }

        #region IDisposable Implementation

        // see https://docs.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose for further details

        private void Dispose(bool disposing)
        {
            // Only the first call acts. With disposing set, it drops the backend and clears the
            // handler list, after which methods without null checks on the list can no longer be
            // used.
            if (!_disposed)
            {
                if (disposing)
                {
                    _backend = null;
                    if (_workplaceHandlers != null)
                    {
                        _workplaceHandlers.Clear();
                        _workplaceHandlers = null;
                    }
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Runs the managed cleanup and tells the garbage collector not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion // IDisposable Implementation
    }
}
