/*
 * Connects the test system to a production database by polling a head table and turning changes in
 * each workplace's head status into TestStart, TestInProcess and TestStop events. A TimerTask
 * calls readHeadTable every PollInterval seconds, and readHeadTable pushes each returned row into
 * the blocking queue _receivedHeadData. A long-running consumer task in HandleNewHeadData then
 * matches rows to the registered DrarivexNjWorkplaceHandler objects, keeps the latest row per
 * workplace and passes only status changes on to ProcessDrarivexHeadData. Init must run first,
 * because it creates the handler list, loads _settings and starts polling. Methods that change the
 * handler list or the settings stop polling first and restart it afterwards, which also rebuilds
 * the timer with the current interval. Error-level log messages can optionally be copied into a
 * database table.
 */
using Microsoft.Data.SqlClient;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.DRARIVEX.DrarivexLogging;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Interfaces.Controls;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Task = System.Threading.Tasks.Task;

namespace DORLELIO.Cliptest.Interface.NonJIT {

    /// <summary>
    /// Non-JIT interface
    /// </summary>
    [Export(typeof(IProductionServer))]
    public class LepsnjProcessor : IProductionServer, IDisposable {
        /// <summary>
        /// Defines the <see cref="SettingsFileName" />
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Interface.NonJIT.settings";

        #region IProductionServer Members

        /// <summary>
        /// Reported as the Name element in GetInfo and as the Name of the StatusMessage built by
        /// GetStatus.
        /// </summary>
        public string Name => "DRARIVEX NonJIT";

        /// <summary>
        /// Gets a value indicating whether the production server is reachable
        /// </summary>
        public bool IsConnected => TestConnection(out string _);

        /// <summary>
        /// Lock taken with a timeout around the TestStart and TestStop raising in the OrderComing,
        /// Finished and Idle cases of ProcessDrarivexHeadData; the ClipStart, TestOk and
        /// RpManualSimuDone cases run without it.
        /// </summary>
        private readonly object _monitor = new object();
        /// <summary>
        /// Milliseconds. ProcessDrarivexHeadData waits up to 5 s for _monitor before dropping a status.
        /// </summary>
        private int _lockTimeout = 5000;

        #region Events

        /// <summary>
        /// Occurs when [test start].
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;

        /// <summary>
        /// Handlers run synchronously on the calling thread; every call comes from
        /// ProcessDrarivexHeadData on the consumer thread while _monitor is held.
        /// </summary>
        protected void OnTestStart(ProductionInterfaceRequestEventArgs e) {
            TestStart?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when [test stop].
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;

        /// <summary>
        /// Raised from the Idle case while _monitor is held, and from the RpManualSimuDone case
        /// without it.
        /// </summary>
        protected void OnTestStop(ProductionInterfaceRequestEventArgs e) {
            TestStop?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when [test in process].
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;

        /// <summary>
        /// Raised for ClipStart and RpOverallRunning without taking _monitor.
        /// </summary>
        protected void OnTestInProcess(ProductionInterfaceRequestEventArgs e) {
            TestInProcess?.Invoke(this, e);
        }

        /// <summary>
        /// The OnHeadDataRefreshed
        /// </summary>
        /// <param name="e">The e<see cref="ProductionInterfaceRequestEventArgs"/></param>
        protected void OnHeadDataRefreshed(ProductionInterfaceRequestEventArgs e) {
            // Runs on the consumer thread of HandleNewHeadData, so ProcessDrarivexHeadData and
            // every event it raises finish before the next queued row is taken; a slow subscriber,
            // or a lock wait of up to _lockTimeout, delays rows for all workplaces.
            Logger.Log(LogLevels.Trace, $"Head data changed for order {e?.Request?.OrderNumber} to {e?.Request?.HeadProcessStatus}", LogDestination.File);
            ProcessDrarivexHeadData(e.Request, e.LastProcessState);
        }

        /// <summary>
        /// Unbounded FIFO queue between the producer readHeadTable and the consumer
        /// HandleNewHeadData. The same instance survives every stop and restart of polling, so rows
        /// still queued when polling stops are taken by the next consumer; Dispose disposes and
        /// nulls it.
        /// </summary>
        private BlockingCollection<ProductionInterfaceRequest> _receivedHeadData = new BlockingCollection<ProductionInterfaceRequest>();

        /// <summary>
        /// Occurs when [error occured].
        /// </summary>
        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;

        /// <summary>
        /// The OnErrorOccured
        /// </summary>
        protected void OnErrorOccured(ProductionInterfaceErrorEventArgs args) {
            // Also reached by handler errors forwarded through WorkplaceHandler_ErrorOccured, and
            // by TestConnection on a failed check.
            ErrorOccured?.Invoke(this, args);
        }

        /// <summary>
        /// Occurs when [connection established changed].
        /// </summary>
        public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;

        /// <summary>
        /// Last connection state passed to ConnectionEstablishedChanged subscribers. It starts as
        /// true, so a first report of true raises nothing and the first event appears when a
        /// failure is seen.
        /// </summary>
        private bool _connectionChangedIsConnected = true;

        /// <summary>
        /// OnDrarivexConnectionEstablishedChanged
        /// </summary>
        protected void OnDrarivexConnectionEstablishedChanged(bool connected) {
            // Only a change raises the event. Example: reports false, false, true, true raise
            // false once and then true once.
            if (_connectionChangedIsConnected != connected) {
                _connectionChangedIsConnected = connected;
                ConnectionEstablishedChanged?.Invoke(this, new ProductionInterfaceStateEventArgs(connected));
            }
        }

        /// <summary>
        /// SettingsChanged
        /// </summary>
        public event EventHandler<EventArgs> SettingsChanged;

        protected void OnSettingsChanged(EventArgs e) {
            SettingsChanged?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;

        #endregion

        /// <summary>
        /// The init lists
        /// </summary>
        /// <param name="backend">The backend<see cref="IBackend"/></param>
        /// <param name="error">The error<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool Init(IBackend backend, out string error) {
            // Init must run before any other member, because _workplaceHandlers and _settings are
            // only created here and almost every lookup dereferences them. Calling Init again
            // replaces the handler list with an empty one.
            error = string.Empty;
            _workplaceHandlers = new List<DrarivexNjWorkplaceHandler>();
            _backend = backend;
            // LoadSettings only ever assigns string.Empty to error and falls back to defaults on
            // failure, so whenever Init returns, it returns true with an empty error.
            LoadSettings(out error);
            // A connection string that already names an application is left alone. Otherwise the
            // assembly name and version are appended, e.g. ;Application
            // Name="DORLELIO.Cliptest.Interface.NonJIT V<version>". The test is a plain substring
            // match.
            if (!_settings.ConnectionString.Contains("Application Name")) {
                _settings.ConnectionString += $";Application Name=\"{typeof(LepsnjProcessor).Assembly.GetName().Name} V{typeof(LepsnjProcessor).Assembly.GetName().Version}\"";
            }
            // The timer is built here with an interval of TimeSpan.FromSeconds(PollInterval), for
            // example two seconds for a value of 2, and readHeadTable as its callback;
            // StartHeadPolling reuses this instance because it only creates a timer when
            // _timerTask is null.
            _timerTask = new TimerTask(TimeSpan.FromSeconds(_settings.PollInterval), readHeadTable);
            // Database logging is set up only when the setting is on; Logger_LogMessageAdded
            // checks _logging for null as well.
            if (_settings.AddCliptestLogMessagesToDatabase) {
                _loggingConfigurations = CreateLoggingConfigurations();
                // Both configurations are built, but only the one titled DRARIVEX3 is used. Renaming
                // that title makes the lookup return null.
                _logging = new DRARIVEXLogging(_settings.ConnectionString, _loggingConfigurations.FirstOrDefault(lc => lc.Title.Equals("DRARIVEX3")));
                // Subscribed once here; CheckSettingsChanged removes the handler before adding it
                // again, and Dispose removes it.
                Logger.LogMessageAdded += Logger_LogMessageAdded;
            }
            // Starts both the consumer task and the timer while the handler list is still empty;
            // clients are added later through RegisterClient.
            StartHeadPolling();
            return true;
        }

        /// <summary>
        /// The CheckSettingsChanged
        /// </summary>
        /// <param name="backend">The backend<see cref="IBackend"/></param>
        public void CheckSettingsChanged(IBackend backend) {
            // Stopping first also nulls _timerTask, so the StartHeadPolling at the end builds a
            // new timer with the reloaded PollInterval.
            StopHeadPolling();
            _backend = backend;
            LoadSettings(out string error);
            // The same Application Name rule as in Init is applied, because LoadSettings has just
            // replaced _settings with values read from disk.
            if (!_settings.ConnectionString.Contains("Application Name")) {
                _settings.ConnectionString += $";Application Name=\"{typeof(LepsnjProcessor).Assembly.GetName().Name} V{typeof(LepsnjProcessor).Assembly.GetName().Version}\"";
            }
            if (_settings.AddCliptestLogMessagesToDatabase) {
                // The old logger is disposed before a new one is built on the possibly changed
                // connection string.
                if (_logging != null) {
                    _logging.Dispose();
                    _logging = null;
                }
                _loggingConfigurations = CreateLoggingConfigurations();
                _logging = new DRARIVEXLogging(_settings.ConnectionString, _loggingConfigurations.FirstOrDefault(lc => lc.Title.Equals("DRARIVEX3")));
                // Removing before adding keeps a single subscription however many times the
                // settings are re-checked.
                Logger.LogMessageAdded -= Logger_LogMessageAdded;
                Logger.LogMessageAdded += Logger_LogMessageAdded;
            }
            // Every registered handler receives the new settings while polling is still stopped.
            foreach (DrarivexNjWorkplaceHandler workplaceHandler in _workplaceHandlers) {
                workplaceHandler.ApplyInterfaceSettings(_settings);
            }
            StartHeadPolling();
        }

        /// <summary>
        /// The UnregisterAllClients
        /// </summary>
        public void UnregisterAllClients() {
            StopHeadPolling();
            // Client ids are copied with ToList first, because UnregisterClient removes entries
            // from _workplaceHandlers and enumerating the live list while removing would throw
            // InvalidOperationException.
            foreach (string clientID in _workplaceHandlers.Select(wph => wph.ClientId).ToList()) {
                UnregisterClient(clientID);
            }
            StartHeadPolling();
        }

        /// <summary>
        /// The UpdateProcessStatus
        /// </summary>
        /// <param name="test">The test<see cref="Test"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool UpdateProcessStatus(Test test) {
            // The handler is found by workplace, not by client id; RegisterClient allows only one
            // handler per workplace, so at most one can match.
            DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(test.Workplace));
            if (workplaceHandler != null) {
                workplaceHandler.Update(new ProductionServerUpdate(test));
                // The critical-events file is written only for a Critical test whose trigger is
                // not None and that has at least one critical event; the && chain short-circuits,
                // so WriteCriticalEventsFile is not called otherwise. A failed write raises
                // ErrorOccured, but the method still returns true.
                if (test.Status == TestStatus.Critical && test.CriticalEventTrigger != CriticalEventTrigger.None && test.CriticalEvents.Any()
                    && !CriticalEvent.WriteCriticalEventsFile(_settings.CriticalEventsFileSettings, test)) {
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(test.ClientId, DateTime.UtcNow, LogLevels.Error, "Failed to create critical events file. Logfile contains details."));
                }
                return true;
            } else {
                // false means only that no handler is registered for the test's workplace;
                // TestProcessor_TestChangedEvent logs the failure a second time.
                Logger.Log(LogLevels.Error, $"Error updating process status for workplace={test.Workplace} - could not retrieve head information.", LogDestination.File);
                return false;
            }
        }

        /// <summary>
        /// QuitHeadRequestNIO
        /// </summary>
        public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus) {
            // Reads the handler's Request, which HandleNewHeadData sets once the first head row
            // for the workplace has been consumed, so head data for the workplace must have
            // arrived before this is called.
            DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler != null) {
                // The database is written only when the status would change; passing the status
                // already stored does nothing.
                if (newStatus != workplaceHandler.Request.HeadProcessStatus) {
                    if (!LEPSNJAccess.QuitHeadRequestNIO(workplaceHandler, _settings, newStatus, out string error)) {
                        // A failure is reported through ErrorOccured, with the access layer's
                        // error text appended to the message.
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, $"Failed to quit head request. " + error));
                        return;
                    }
                }
            } else {
                // An unknown workplace is only logged to the file; no event is raised.
                Logger.Log(LogLevels.Error, "Error updating process status for workplace=" + workplace + " - could not retrieve head information.", LogDestination.File);
            }
        }

        /// <summary>
        /// The TestProcessor_TestChangedEvent
        /// </summary>
        /// <param name="e">The e<see cref="TestChangedEventArgs"/></param>
        public void TestProcessor_TestChangedEvent(TestChangedEventArgs e) {
            // A missing test is logged and ignored, so UpdateProcessStatus never receives null.
            if (e.Test == null) {
                Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null", LogDestination.File);
                return;
            }
            Test test = e.Test;
            if (!UpdateProcessStatus(test)) {
                Logger.Log(LogLevels.Error, $"Error updating process status for workplace={test.Workplace}", LogDestination.File);
            }
        }

        /// <summary>
        /// The ReceiverProcessor_ClipChanged
        /// </summary>
        /// <param name="e">The e<see cref="ClipReceivedEventArgs"/></param>
        public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e) {
        }

        /// <summary>
        /// The WriteErrorLog
        /// </summary>
        /// <param name="test">The test<see cref="Test"/></param>
        public void WriteErrorLog(Test test) {
        }

        /// <summary>
        /// The WriteClipLog
        /// </summary>
        /// <param name="test">The test<see cref="Test"/></param>
        public void WriteClipLog(Test test) {
        }

        /// <summary>
        /// The WriteClipsToTest
        /// </summary>
        /// <param name="exportTest">The exportTest<see cref="Base.XMLExport.ExportTest"/></param>
        public void WriteClipsToTest(Base.XMLExport.ExportTest exportTest) {
        }

        /// <summary>
        /// The GetVariant
        /// </summary>
        /// <param name="workplace">The workplace<see cref="string"/></param>
        /// <param name="variant">The variant<see cref="string"/></param>
        /// <param name="orderType">The orderType<see cref="string"/></param>
        /// <param name="testType">The testType<see cref="TestType"/></param>
        /// <returns>The <see cref="Variant"/></returns>
        public Variant GetVariant(string workplace, string variant, string orderType, TestType testType) {
            // Builds the variant from the given names alone; workplace and testType do not affect
            // the result, and nothing is read from the database.
            return new Variant() { Name = variant, KSKType = new OrderType() { Name = orderType } };
        }

        /// <summary>
        /// The GetVariants
        /// </summary>
        /// <param name="clientId">The clientId<see cref="string"/></param>
        /// <returns>The <see cref="IEnumerable{Variant}"/></returns>
        public IEnumerable<Variant> GetVariants(string clientId) {
            // Returns an empty sequence rather than null, so callers can enumerate the result
            // directly.
            return new List<Variant>();
        }

        /// <summary>
        /// The HandleScanMessage
        /// </summary>
        /// <param name="clientId">The clientId<see cref="string"/></param>
        /// <param name="scanMessage">The scanMessage<see cref="ScannerMessage"/></param>
        /// <param name="workplace">The workplace<see cref="string"/></param>
        /// <param name="checkScanOrder">The checkScanOrder<see cref="bool"/></param>
        /// <returns>The <see cref="ReturnContainer"/></returns>
        public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder) {
            // Every scan is accepted with ResultCode.Successful, regardless of its content or of
            // checkScanOrder.
            return new ReturnContainer(ResultCode.Successful);
        }

        /// <summary>
        /// The SendAnonymousObject
        /// </summary>
        /// <param name="data">The data<see cref="DataContainer"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool SendAnonymousObject(DataContainer data) {
            // The data is not passed on anywhere; true is returned for any input.
            return true;
        }

        /// <summary>
        /// The ResetProcessStatus
        /// </summary>
        /// <param name="workplace">The workplace<see cref="string"/></param>
        /// <param name="type">The type<see cref="TestType"/></param>
        /// <param name="board">The board<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool ResetProcessStatus(string workplace, TestType type, string board) {
            // Clearing ProcessId is the whole reset. type and board are not used, and the result
            // only says whether a handler exists for the workplace.
            DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
            if (workplaceHandler != null) {
                workplaceHandler.ProcessId = string.Empty;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// The TestConnection
        /// </summary>
        /// <param name="error">The error<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool TestConnection(out string error) {
            // Checks the database through LEPSNJAccess on every call; IsConnected, GetInfo and
            // GetStatus all call it, so each of them can raise a Warn ErrorOccured while the
            // server is down.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try {
                if (!LEPSNJAccess.TestConnection(_settings.ConnectionString, out error)) {
                    // The event carries an empty client id and local time from DateTime.Now, while
                    // UpdateProcessStatus and QuitHeadRequestNIO use UtcNow.
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(string.Empty, DateTime.Now, LogLevels.Warn, "Connection to production server failed. " + error));
                    return false;
                } else {
                    return true;
                }
            } catch (Exception ex) {
                // An exception is logged and returned as error text but, unlike a plain failed
                // check, raises no ErrorOccured.
                error = ex.Message;
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
                return false;
            } finally {
                // The finally block logs the elapsed time for every outcome, including the
                // exception path.
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(LepsnjProcessor)}.{"TestConnection"} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        /// <summary>
        /// The RegisterClient
        /// </summary>
        /// <param name="clientId">The clientId<see cref="string"/></param>
        /// <param name="settings">The settings<see cref="Base.ClientSettings.ClientSettings"/></param>
        public void RegisterClient(string clientId, Base.ClientSettings.ClientSettings settings) {
            // The stopwatch starts before the null checks, but those early returns leave before
            // the try, so no duration is logged for them.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            if (clientId == null) {
                return;
            }
            if (settings == null) {
                return;
            }
            // Polling is stopped while the list changes, because the timer callback hands
            // _workplaceHandlers to ReadHeadTable; the finally block restarts it even when
            // building the handler throws.
            StopHeadPolling();
            try {
                // Uniqueness is by workplace. A second client for a workplace already in use is
                // refused with a warning and an ErrorOccured, and the existing handler stays in
                // place.
                DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(settings.Processing.Workplace));
                if (workplaceHandler != null) {
                    string error = $"There are multiple clients registered for workplace={settings.Processing.Workplace}";
                    Logger.Log(LogLevels.Warn, error, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, error));
                } else {
                    workplaceHandler = new DrarivexNjWorkplaceHandler(clientId, settings, _settings);
                    // Handler events are forwarded through this class; Dispose detaches both
                    // subscriptions.
                    workplaceHandler.ConnectionEstablishedChanged += WorkplaceHandler_ConnectionEstablishedChanged;
                    workplaceHandler.ErrorOccured += WorkplaceHandler_ErrorOccured;
                    _workplaceHandlers.Add(workplaceHandler);
                }
            } catch (Exception ex) {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            } finally {
                StartHeadPolling();
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(LepsnjProcessor)}.{"RegisterClient"} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        /// <summary>
        /// The WorkplaceHandler_ErrorOccured
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="ProductionInterfaceErrorEventArgs"/></param>
        private void WorkplaceHandler_ErrorOccured(object sender, ProductionInterfaceErrorEventArgs e) {
            OnErrorOccured(e);
        }

        /// <summary>
        /// The WorkplaceHandler_ConnectionEstablishedChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="ProductionInterfaceStateEventArgs"/></param>
        private void WorkplaceHandler_ConnectionEstablishedChanged(object sender, ProductionInterfaceStateEventArgs e) {
            // Reports from handlers pass through the same change guard as those from
            // readHeadTable, so several handlers reporting the same state raise a single event.
            OnDrarivexConnectionEstablishedChanged(e.ConnectionEstablished);
        }

        /// <summary>
        /// The UnregisterClient
        /// </summary>
        /// <param name="clientId">The clientId<see cref="string"/></param>
        public void UnregisterClient(string clientId) {
            // The null check sits inside the try, so a null id still logs a duration, unlike in
            // RegisterClient.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try {
                if (clientId == null) {
                    return;
                }
                StopHeadPolling();
                // All handlers with this client id are removed, which may be none. ToList takes a
                // snapshot, so Remove does not disturb the enumeration.
                foreach (DrarivexNjWorkplaceHandler wph in _workplaceHandlers.Where(wph => wph.ClientId.Equals(clientId)).ToList()) {
                    _workplaceHandlers.Remove(wph);
                }
                StartHeadPolling();
            } finally {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(LepsnjProcessor)}.{"UnregisterClient"} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        /// <summary>
        /// The SetClientSettings
        /// </summary>
        /// <param name="clientId">The clientId<see cref="string"/></param>
        /// <param name="settings">The settings<see cref="Base.ClientSettings.ClientSettings"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool SetClientSettings(string clientId, Base.ClientSettings.ClientSettings settings) {
            return true;
        }

        /// <summary>
        /// The RegisterSession
        /// </summary>
        /// <param name="clientId">The clientId<see cref="string"/></param>
        /// <param name="session">The session<see cref="ISessionProcessor"/></param>
        /// <param name="clientType">The clientType<see cref="ClientType"/></param>
        public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType) {
            // Only the handler for this client id is touched; session and clientType are not used.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try {
                if (clientId == null) {
                    return;
                }
                // An unknown client id returns quietly, and the duration is still logged by the
                // finally block.
                DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
                if (workplaceHandler == null) {
                    return;
                }
                // A new session starts with the handler's ScanContainer reset.
                workplaceHandler.ScanContainer.Reset(true);
            } catch (Exception ex) {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            } finally {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{"RegisterSession"} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        /// <summary>
        /// The UnregisterSession
        /// </summary>
        /// <param name="clientId">The clientId<see cref="string"/></param>
        /// <param name="session">The session<see cref="ISessionProcessor"/></param>
        public void UnregisterSession(string clientId, ISessionProcessor session) {
            // Nothing is undone for the session; the method only logs its own duration.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try {
            } finally {
                stopwatch.Stop();
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{"UnregisterSession"} - Duration: {stopwatch.Elapsed}", LogDestination.File);
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Set once the first Dispose call has run, so later calls do nothing.
        /// </summary>
        private bool _disposed;

        protected virtual void Dispose(bool disposing) {
            // The timer is stopped first, so no further rows are read while the rest is torn down.
            if (!_disposed) {
                if (disposing) {
                    _timerTask?.Stop();
                    // Each handler is detached from this instance's forwarding methods and then
                    // disposed.
                    foreach (var wph in _workplaceHandlers) {
                        wph.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
                        wph.ErrorOccured -= WorkplaceHandler_ErrorOccured;
                        wph.Dispose();
                    }
                    // _factory and _receivedHeadData are nulled below and never recreated, so
                    // polling cannot be started again after Dispose.
                    _workplaceHandlers?.Clear();
                    _workplaceHandlers = null;
                    // The consumer task is signalled through its token before the queue it reads
                    // is disposed.
                    if (_tokenSource != null) {
                        _tokenSource.Cancel();
                        _tokenSource.Dispose();
                        _tokenSource = null;
                    }
                    _factory = null;
                    if (_receivedHeadData != null) {
                        _receivedHeadData.Dispose();
                        _receivedHeadData = null;
                    }
                    if (_logging != null) {
                        _logging.Dispose();
                        _logging = null;
                    }
                    // Removing the subscription does nothing when Init never added it, which is
                    // the case when database logging was off.
                    Logger.LogMessageAdded -= Logger_LogMessageAdded;
                }
                _disposed = true;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support

        /// <summary>
        /// The GetClipsToTest
        /// </summary>
        /// <param name="board">The board<see cref="string"/></param>
        /// <param name="ksk">The ksk<see cref="string"/></param>
        /// <param name="workplace">The workplace<see cref="string"/></param>
        /// <param name="filterClipsByWorkplace">The filterClipsByWorkplace<see cref="bool"/></param>
        /// <returns>The <see cref="IEnumerable{int}"/></returns>
        public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace) {
            // Without UseProgramNumber, the backend looks clips up from order data. ksk is passed
            // before board, the reverse of this method's parameter order, and the result is null
            // when no backend is set.
            if (!_settings.UseProgramNumber) {
                return _backend?.GetClipsToTest(ksk, board, workplace, filterClipsByWorkplace);
            } else {
                // With UseProgramNumber, the workplace's current head row must name a module.
                // Every failure below logs, raises ErrorOccured and returns an empty array rather
                // than null.
                DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(workplace));
                if (workplaceHandler == null) {
                    string error = $"Head information not found for workplace {workplace} - option {nameof(_settings.UseProgramNumber)} is enabled.";
                    Logger.Log(LogLevels.Error, error, LogDestination.File);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(string.Empty, DateTime.Now, LogLevels.Error, error));
                    return Array.Empty<int>();
                } else {
                    // The module name is the value of the first CustomDetail whose key equals
                    // ThirdParameterIdentifier; any further matching details are ignored.
                    CustomDetail moduleDetail = workplaceHandler.Request.CustomDetails.FirstOrDefault(cd => cd.Key == ThirdParameterIdentifier);
                    if (moduleDetail == null) {
                        string error = $"Program number not found for workplace {workplace} - option {nameof(_settings.UseProgramNumber)} is enabled.";
                        Logger.Log(LogLevels.Error, error, LogDestination.File);
                        OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, error));
                        return Array.Empty<int>();
                    } else {
                        // Exactly one module is checked. Example: a detail value M1 gives modules
                        // [M1]; CheckModules returning [] passes the check, returning [M1] ends
                        // with No mappings found for modules='M1', and null means the check itself
                        // failed.
                        var modules = new List<string> { moduleDetail.Value };
                        List<string> invalidModuleList = _backend.CheckModules(modules);
                        if (invalidModuleList == null) {
                            string error = "Error during checking the modules='" + string.Join(" ", modules) + "'";
                            Logger.Log(LogLevels.Error, error, LogDestination.File);
                            OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, error));
                            return Array.Empty<int>();
                        } else {
                            if (invalidModuleList.Any()) {
                                string error = "No mappings found for modules='" + string.Join(" ", invalidModuleList) + "'";
                                Logger.Log(LogLevels.Error, error, LogDestination.File);
                                OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, error));
                                return Array.Empty<int>();
                            } else {
                                // clipLengthList is null when the backend returns null; both null
                                // and an empty list are reported as missing test data.
                                List<int> clipLengthList = _backend.GetClipsToTest(modules)?.ToList();
                                if (clipLengthList == null || !clipLengthList.Any()) {
                                    string error = "No test data found for modules=" + string.Join(" ", modules);
                                    Logger.Log(LogLevels.Error, error, LogDestination.File);
                                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, error));
                                    return Array.Empty<int>();
                                } else {
                                    return clipLengthList;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The GetInfo
        /// </summary>
        /// <returns>The <see cref="XElement"/></returns>
        public XElement GetInfo() {
            // Elements are added one at a time inside the try, so an exception returns an XElement
            // holding only the elements added before it; the exception is logged, not rethrown.
            var result = new XElement("ProductionServerInterface");
            try {
                // State comes from a live TestConnection call, which contacts the server and may
                // raise ErrorOccured.
                result.Add(new XElement("State", $"{TestConnection(out string _)}"));
                result.Add(new XElement("Name", Name ?? ""));
                // The connection string is parsed again here, and the password appears in the
                // output only after passing through Helper.Encrypt.
                var connectionStringBuilder = new SqlConnectionStringBuilder(_settings.ConnectionString);
                result.Add(new XElement("Endpoint", $"data source = {connectionStringBuilder.DataSource}; " +
                        $"initial catalog = {connectionStringBuilder.InitialCatalog};" +
                        $"{connectionStringBuilder.UserID};{Helper.Encrypt(connectionStringBuilder.Password)}"
                    ));
                // The interpolation gives an empty string while _timerTask is null, which is the
                // case between StopHeadPolling and StartHeadPolling.
                result.Add(new XElement("PollInterval", $"{_timerTask?.Interval}"));
                result.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace))));
                // GetExecutingAssembly returns the assembly that contains this class, so name and
                // version describe this interface.
                var execAssemblyName = Assembly.GetExecutingAssembly().GetName();
                result.Add(new XElement("AssemblyName", execAssemblyName.Name));
                result.Add(new XElement("AssemblyVersion", execAssemblyName.Version));
            } catch (Exception ex) {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
            return result;
        }

        /// <summary>
        /// The GetStatus
        /// </summary>
        /// <returns>The <see cref="StatusMessage"/></returns>
        public StatusMessage GetStatus() {
            // Status comes from IsConnected, which is a live TestConnection call; the connection
            // string detail lists data source, catalog and user id but no password.
            var result = new StatusMessage() { Name = Name, Description = StatusMessageDescriptions.ProductionInterface };
            try {
                result.Status = IsConnected;
                var connectionStringBuilder = new SqlConnectionStringBuilder(_settings.ConnectionString);
                result.StatusDetails.Add(new StatusDetail() { Key = StatusDetailKeys.ProductionInterfaceConnectionString, Value = $"Data Source = {connectionStringBuilder.DataSource}; " +
                        $"Initial Catalog = {connectionStringBuilder.InitialCatalog}; " +
                        $"User ID={connectionStringBuilder.UserID}" });
                result.StatusDetails.Add(new StatusDetail() { Key = StatusDetailKeys.ClientID, Value = string.Join("|", _workplaceHandlers.Select(wph => wph.ClientId)) ?? "" });
                result.StatusDetails.Add(new StatusDetail() { Key = StatusDetailKeys.Workplace, Value = string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace)) ?? "" });
                return result;
            } catch (Exception ex) {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
                // On any exception the status is forced to false and the full exception text is
                // added under Output; details added before the failure stay in the list.
                result.Status = false;
                result.StatusDetails.Add(new StatusDetail() { Key = StatusDetailKeys.Output, Value = $"{ex}" });
                return result;
            }
        }

        #endregion IProductionServer Members

        #region Private

        #region ProductionServerInterface
        /// <summary>
        /// Defines the _factory
        /// </summary>
        private TaskFactory _factory = new TaskFactory(TaskCreationOptions.LongRunning, TaskContinuationOptions.None);

        public void SaveSettings() {
            // Writes to a fixed path under SettingsBase.DefaultFolder, while LoadSettings passes a
            // relative path of its own.
            SaveSettings(Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
        }

        public void SaveSettings(string path) {
            try {
                // _settings is replaced by ViewModel.Save() before writing, so both the file and
                // the in-memory settings reflect the view model's state; reading ViewModel creates
                // the view model on first use.
                _settings = ViewModel.Save();
                // A failed write comes back in saveSettings.Exception and is only logged, and a
                // thrown exception is logged as Fatal; neither reaches the caller.
                SettingsResult<Settings> saveSettings = SettingsBase.Write(_settings, path);
                Logger.Log(LogLevels.Trace, $"Saved settings with result {saveSettings.Result}", LogDestination.File);
                if (saveSettings.Exception != null) {
                    Logger.Log(LogLevels.Error, saveSettings.Exception, LogDestination.File);
                }
            } catch (Exception ex) {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
            }
        }

        public void UpdateSettings() {
            // Reloads from disk first and then pushes the loaded settings into the view model, the
            // opposite direction to SaveSettings.
            LoadSettings(out string _);
            ViewModel.Update(_settings);
        }

        private void LoadSettings(out string error) {
            error = string.Empty;
            try {
                // The path is relative; the existence check below resolves it against
                // SettingsBase.DefaultFolder.
                var path = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
                var readResult = SettingsBase.Read<Settings>(path);
                Logger.Log(LogLevels.Trace, $"Loaded settings with result {readResult.Result}", LogDestination.File);
                if (readResult.Exception != null) {
                    Logger.Log(LogLevels.Error, readResult.Exception, LogDestination.File);
                }
                // A read that yields no settings falls back to Settings.GetDefaults().
                // InitInterfaceParametersIfEmpty runs on both the normal and the exception path,
                // so later code gets a non-null _settings.
                _settings = readResult.CurrentSettings ?? Settings.GetDefaults();
                _settings.InitInterfaceParametersIfEmpty();
                // When version directories are off and no file exists yet, a settings file is
                // written through SaveSettings, which takes its values from the view model.
                if (!SettingsBase.UseVersionDirectories && !File.Exists(Path.Combine(SettingsBase.DefaultFolder, path))) {
                    SaveSettings(path);
                }
            } catch (Exception ex) {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
                // On any exception the defaults come from SettingsBase.GetDefaults, whose own
                // failure is only logged; error stays empty in every case.
                _settings = SettingsBase.GetDefaults<Settings>(out Exception exGetDefaults);
                _settings.InitInterfaceParametersIfEmpty();
                if (exGetDefaults != null) {
                    Logger.Log(LogLevels.Fatal, exGetDefaults, LogDestination.File);
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by LoadSettings and SaveSettings; Init and CheckSettingsChanged
        /// append Application Name to its ConnectionString after each load.
        /// </summary>
        private Settings _settings;

        /// <summary>
        /// Gets the ViewModel
        /// </summary>
        private SettingsControl.SettingsViewModel ViewModel {
            get {
                // Created lazily with one SettingsChanged subscription. UiElement creates it the
                // same way, so whichever getter runs first builds the single shared instance.
                if (_viewModel != null) {
                    return _viewModel;
                } else {
                    _viewModel = new SettingsControl.SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                    return _viewModel;
                }
            }
        }

        /// <summary>
        /// Edits made in the settings view model are passed on as this class's SettingsChanged
        /// event.
        /// </summary>
        private void _viewModel_SettingsChanged(object sender, EventArgs e) {
            OnSettingsChanged(e);
        }

        /// <summary>
        /// Defines the _viewModel
        /// </summary>
        private SettingsControl.SettingsViewModel _viewModel;

        /// <summary>
        /// Gets the UiElement
        /// </summary>
        public object UiElement {
            get {
                // Same lazy creation as the ViewModel getter, so the view model exists before the
                // view is bound to it.
                if (_viewModel == null) {
                    _viewModel = new SettingsControl.SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                }
                // The view is created once and linked both ways: it gets the view model as
                // DataContext, and the view model keeps the view in View. Later calls return the
                // same object.
                if (_uiControl == null) {
                    var settingsView = new SettingsControl.SettingsView() { DataContext = _viewModel };
                    _viewModel.View = settingsView;
                    _uiControl = settingsView;
                }
                return _uiControl;
            }
        }

        /// <summary>
        /// Defines the _uiControl
        /// </summary>
        private object _uiControl;

        /// <summary>
        /// Holds both configurations from CreateLoggingConfigurations; the logger uses only the
        /// DRARIVEX3 entry.
        /// </summary>
        private IEnumerable<DRARIVEXLoggingConfiguration> _loggingConfigurations;

        /// <summary>
        /// Builds two configurations, DRARIVEX3 writing to LEP_HIS.ErrorLog and DRARIVEX2 writing to
        /// LEP_SYS.ErrLog_SQL. Each maps log message parts to table columns.
        /// </summary>
        public static IEnumerable<DRARIVEXLoggingConfiguration> CreateLoggingConfigurations() {
            var cliptestConfig = new DRARIVEXLoggingConfiguration("DRARIVEX3", "LEP_HIS.ErrorLog");
            cliptestConfig.Columns.Add(new ColumnMapping("NodeName", typeof(string), DRARIVEXLoggingParameters.MachineName, 100));
            cliptestConfig.Columns.Add(new ColumnMapping("ApplicationName", typeof(string), DRARIVEXLoggingParameters.ApplicationName, 100));
            cliptestConfig.Columns.Add(new ColumnMapping("ScriptNameUser", typeof(string), DRARIVEXLoggingParameters.Callsite, 100));
            cliptestConfig.Columns.Add(new ColumnMapping("ScriptPosUser", typeof(int), DRARIVEXLoggingParameters.CallsiteLineNumber));
            cliptestConfig.Columns.Add(new ColumnMapping("ErrorTextUser", typeof(string), DRARIVEXLoggingParameters.Message));
            cliptestConfig.Columns.Add(new ColumnMapping("ErrorTextSystem", typeof(string), DRARIVEXLoggingParameters.Exception, 2048));
            // Unlike DRARIVEX3, this configuration has no columns for machine or application name.
            var config = new DRARIVEXLoggingConfiguration("DRARIVEX2", "LEP_SYS.ErrLog_SQL");
            config.Columns.Add(new ColumnMapping("ScriptName", typeof(string), DRARIVEXLoggingParameters.Callsite, 100));
            config.Columns.Add(new ColumnMapping("ScriptPos", typeof(int), DRARIVEXLoggingParameters.CallsiteLineNumber));
            config.Columns.Add(new ColumnMapping("ErrorTextUser", typeof(string), DRARIVEXLoggingParameters.Message, 300));
            config.Columns.Add(new ColumnMapping("ErrorTextSystem", typeof(string), DRARIVEXLoggingParameters.Exception, 500));
            return new List<DRARIVEXLoggingConfiguration>() { cliptestConfig, config };
        }

        #region Queueing Processing Data

        /// <summary>
        /// An async void handler cannot pass exceptions back to Logger, so the whole body is
        /// wrapped in try/catch.
        /// </summary>
        private async void Logger_LogMessageAdded(object sender, LogMessageEventArgs e) {
            try {
                if (_logging == null) {
                    return;
                }
                // Only messages at Error or above, compared by numeric LogLevels value, are
                // stored; lower levels return before any database work.
                if ((int)e.LogMessage.LogLevel < (int)LogLevels.Error) {
                    return;
                }
                // The raising call returns at this await while the database write completes.
                var result = await _logging.AddLogToDatabase(e.LogMessage);
                if (!result) {
                    // A failed write is reported only to the log file.
                    Logger.Log(LogLevels.Warn, "LogToDatabase failed", LogDestination.File);
                }
            } catch (Exception ex) {
                Logger.Log(LogLevels.Warn, "LogToDatabase failed", ex, LogDestination.File);
            }
        }

        private void StartHeadPolling() {
            // The consumer is started before the timer, so rows queued by the first tick already
            // have a reader.
            StartHeadDataHandling();
            // ??= keeps the timer built in Init; after StopHeadPolling has nulled it, a new one is
            // built with the current PollInterval.
            _timerTask ??= new TimerTask(TimeSpan.FromSeconds(_settings.PollInterval), readHeadTable);
            _timerTask.Start();
        }

        private void StopHeadPolling() {
            // The producer is stopped first and the consumer cancelled afterwards; the queue and
            // any rows left in it are kept.
            _timerTask?.Stop();
            _timerTask = null;
            StopHeadDataHandling();
        }

        private void StartHeadDataHandling() {
            // Each consumer run gets a new source, since a cancelled source cannot be reused; the
            // previous one has already been cancelled by StopHeadDataHandling.
            _tokenSource?.Dispose();
            _tokenSource = new System.Threading.CancellationTokenSource();
            var token = _tokenSource.Token;
            // LongRunning gives the consumer its own thread, because HandleNewHeadData blocks
            // inside GetConsumingEnumerable until the token is cancelled.
            _factory.StartNew(() => {
                HandleNewHeadData(_receivedHeadData, token);
            }, token);
        }

        private void StopHeadDataHandling() {
            // Only signals cancellation and does not wait for HandleNewHeadData to return; the
            // source is disposed at the next start or in Dispose.
            _tokenSource?.Cancel();
        }

        /// <summary>
        /// The HandleNewHeadData
        /// </summary>
        /// <param name="receivedHeadData">The receivedHeadData<see cref="BlockingCollection{ProductionInterfaceRequest}"/></param>
        private void HandleNewHeadData(BlockingCollection<ProductionInterfaceRequest> receivedHeadData, CancellationToken token) {
            try {
                // GetConsumingEnumerable blocks until an item arrives and ends once adding is
                // marked complete or the token is cancelled. The outer loop re-enters it after the
                // break below and leaves once IsAddingCompleted is true.
                while (!receivedHeadData.IsAddingCompleted) {
                    foreach (var item in receivedHeadData.GetConsumingEnumerable(token)) {
                        try {
                            // Rows are matched to handlers by WorkPlace; rows for workplaces
                            // without a registered client are logged and skipped.
                            var workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(item.WorkPlace));
                            if (workplaceHandler == null) {
                                Logger.Log(LogLevels.Error, $"Error processing production server data - no client with workplace {item.WorkPlace} found", LogDestination.File);
                                continue;
                            }
                            if (workplaceHandler.Request == null) {
                                // The first row for a workplace is always stored and passed on,
                                // whatever its status.
                                workplaceHandler.Request = item;
                                // Subscribers receive a new request built from the row's fields,
                                // not the stored item itself.
                                var eArgs = new ProductionInterfaceRequest(item.WorkPlace, item.OrderNumber, item.Board, item.OrderType, item.HeadProcessStatus, null, item.Anlie, item.Steering);
                                OnHeadDataRefreshed(new ProductionInterfaceRequestEventArgs(eArgs));
                            } else {
                                // Later rows count only if their HeadProcessStatus differs from
                                // the stored one; otherwise nothing is stored. Example: stored
                                // TestOk and a new TestOk row with another order number is
                                // dropped, while a new Idle row is stored and handled with TestOk
                                // as lastState.
                                if (workplaceHandler.Request.HeadProcessStatus != item.HeadProcessStatus) {
                                    // The old status must be read before Request is overwritten.
                                    // It reaches ProcessDrarivexHeadData as lastState, and the Idle
                                    // case depends on it.
                                    ProductionInterfaceProcessStatus processStatus = workplaceHandler.Request.HeadProcessStatus;
                                    workplaceHandler.Request = item;
                                    var eArgs = new ProductionInterfaceRequest(item.WorkPlace, item.OrderNumber, item.Board, item.OrderType, item.HeadProcessStatus, null, item.Anlie, item.Steering);
                                    OnHeadDataRefreshed(new ProductionInterfaceRequestEventArgs(eArgs, processStatus));
                                }
                            }
                        } catch (InvalidOperationException) {
                            // The item that threw has already been taken from the queue and is not
                            // retried.
                            break;
                        }
                    }
                }
            } catch (OperationCanceledException) {
                // NOP Expected exception while cancelling
            } catch (Exception ex) {
                // Any other exception ends this consumer; it is only logged, and rows wait in the
                // queue until polling is restarted.
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
            }
        }

        private void ProcessDrarivexHeadData(ProductionInterfaceRequest request, ProductionInterfaceProcessStatus lastState) {
            try {
                // Statuses without a case below cause no action.
                switch (request.HeadProcessStatus) {
                    case ProductionInterfaceProcessStatus.OrderComing:
                    case ProductionInterfaceProcessStatus.RpOrderComing:
                        // Waits at most _lockTimeout milliseconds. On timeout the status is logged
                        // and dropped, and because HandleNewHeadData has already stored it,
                        // repeats of the same status in later rows are filtered out.
                        if (Monitor.TryEnter(_monitor, _lockTimeout)) {
                            try {
                                OnTestStart(new ProductionInterfaceRequestEventArgs(request));
                            } finally {
                                Monitor.Exit(_monitor);
                            }
                        } else {
                            Logger.Log(LogLevels.Error, $"Couldn´t aquire lock in lepsnjprocessor (ProcessDrarivexHeadData) - ignoring drarivex head state: {request.HeadProcessStatus}", LogDestination.File);
                        }
                        break;

                    case ProductionInterfaceProcessStatus.ClipStart:
                    case ProductionInterfaceProcessStatus.RpOverallRunning:
                        // In-process notices are raised without the lock.
                        OnTestInProcess(new ProductionInterfaceRequestEventArgs(request));
                        break;

                    case ProductionInterfaceProcessStatus.TestOk:
                    case ProductionInterfaceProcessStatus.RpTestOk:
                        // A test that passed clears the workplace's ProcessId, with the same
                        // effect as ResetProcessStatus; no event is raised and no lock is taken.
                        DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(request.WorkPlace));
                        if (workplaceHandler == null) {
                            break;
                        }
                        workplaceHandler.ProcessId = string.Empty;
                        break;

                    case ProductionInterfaceProcessStatus.Finished:
                        // After Finished, a TestStart whose second constructor argument is true is
                        // raised only when the client's settings enable
                        // StartEmptyTestAfterCliptest; a missing handler is logged.
                        if (Monitor.TryEnter(_monitor, _lockTimeout)) {
                            try {
                                DrarivexNjWorkplaceHandler wh = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(request.WorkPlace));
                                if (wh == null) {
                                    Logger.Log(LogLevels.Error, $"Error processing production server data - no client with workplace {request.WorkPlace} found", LogDestination.File);
                                } else if (wh.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest) {
                                    OnTestStart(new ProductionInterfaceRequestEventArgs(request, true));
                                }
                            } finally {
                                Monitor.Exit(_monitor);
                            }
                        } else {
                            Logger.Log(LogLevels.Error, $"Couldn´t aquire lock in lepsnjprocessor (ProcessDrarivexHeadData) - ignoring drarivex head state: {request.HeadProcessStatus}", LogDestination.File);
                        }
                        break;

                    case ProductionInterfaceProcessStatus.Idle:
                        // The reaction to Idle depends on the status it replaced: after RpTestOk
                        // it may start an empty test, after RpClipStart or RpOverallRunning it
                        // stops the running test, and after any other status nothing happens.
                        // Example: RpOverallRunning followed by Idle raises TestStop.
                        if (Monitor.TryEnter(_monitor, _lockTimeout)) {
                            try {
                                DrarivexNjWorkplaceHandler idleHandler = _workplaceHandlers.FirstOrDefault(wph => wph.Workplace.Equals(request.WorkPlace));
                                if (idleHandler == null) {
                                    Logger.Log(LogLevels.Error, $"Error processing production server data - no client with workplace {request.WorkPlace} found", LogDestination.File);
                                } else if (lastState == ProductionInterfaceProcessStatus.RpTestOk) {
                                    if (idleHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest) {
                                        OnTestStart(new ProductionInterfaceRequestEventArgs(request, true));
                                    }
                                } else if (lastState == ProductionInterfaceProcessStatus.RpClipStart || lastState == ProductionInterfaceProcessStatus.RpOverallRunning) {
                                    OnTestStop(new ProductionInterfaceRequestEventArgs(request));
                                }
                            } finally {
                                Monitor.Exit(_monitor);
                            }
                        } else {
                            Logger.Log(LogLevels.Error, $"Couldn´t aquire lock in clientprocessor - ignoring drarivex head state: {request.HeadProcessStatus}", LogDestination.File);
                        }
                        break;

                    case ProductionInterfaceProcessStatus.RpManualSimuDone:
                        // RpManualSimuDone stops the test directly, without taking _monitor.
                        OnTestStop(new ProductionInterfaceRequestEventArgs(request));
                        break;
                }
            } catch (Exception ex) {
                // Exceptions are logged and swallowed here, so one row that fails does not end the
                // consumer loop.
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
            }
        }

        #endregion Queueing Processing Data

        #endregion ProductionServerInterface

        #region Processing

        /// <summary>
        /// The readHeadTable
        /// </summary>
        private void readHeadTable() {
            try {
                // Runs on the timer; ReadHeadTable receives the live handler list and the settings
                // and reports connection trouble and other errors through out parameters.
                IEnumerable<ProductionInterfaceRequest> result = LEPSNJAccess.ReadHeadTable(_workplaceHandlers, _settings, out bool connection_error, out string error);
                // A null result returns before the connection state is updated or any error is
                // reported.
                if (result == null) {
                    return;
                }
                // Both branches pass through OnDrarivexConnectionEstablishedChanged, which raises
                // the event only on a change.
                if (connection_error) {
                    OnDrarivexConnectionEstablishedChanged(false);
                } else if (!connection_error && !_connectionChangedIsConnected) {
                    OnDrarivexConnectionEstablishedChanged(true);
                }
                if (!string.IsNullOrEmpty(error)) {
                    // A non-empty error is raised with an empty client id, independently of the
                    // connection flag.
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(string.Empty, DateTime.Now, LogLevels.Error, error));
                }
                // Every row is queued, changed or not; filtering for status changes happens in
                // HandleNewHeadData. A row that cannot be added is logged, and the remaining rows
                // are still queued.
                foreach (ProductionInterfaceRequest request in result) {
                    if (!_receivedHeadData.TryAdd(request)) {
                        Logger.Log(LogLevels.Warn, "Failed to handle new drarivex head data for workplace=" + request.WorkPlace, LogDestination.File);
                    }
                }
            } catch (Exception e) {
                // Exceptions, including those from adding to a disposed or completed queue, are
                // logged as Fatal and not rethrown into the timer.
                Logger.Log(LogLevels.Fatal, e, LogDestination.File);
            }
        }

        #endregion Processing

        #region IProductionServer Support

        T IProductionServer.GetValue<T>(BackendValueTypes type) {
            // Every requested value type yields default(T).
            return default;
        }

        public void OperatorChanged(string clientId, string operatorName) {
            try {
                // Empty or unknown client ids are ignored; otherwise the operator name is stored
                // on that client's handler.
                if (string.IsNullOrEmpty(clientId)) {
                    return;
                }
                DrarivexNjWorkplaceHandler clientProcessor = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(clientId));
                if (clientProcessor == null) {
                    return;
                }
                clientProcessor.OperatorName = operatorName;
            } catch (Exception ex) {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }

        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response) {
            // The handler is found by client id; for an unknown id the response is logged and
            // dropped.
            DrarivexNjWorkplaceHandler workplaceHandler = _workplaceHandlers.FirstOrDefault(wph => wph.ClientId.Equals(response.ClientId));
            if (workplaceHandler == null) {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for client {response.ClientId}", LogDestination.File);
                return;
            }
            workplaceHandler.ActionResponseReceived(response);
        }

        public bool CanTestBeFinished(Test test) {
            // This interface never holds a test back from finishing.
            return true;
        }

        #endregion IProductionServer Support

        /// <summary>
        /// One handler per registered workplace, created by RegisterClient; null before Init and
        /// after Dispose. The timer callback, the consumer task and the public methods all share
        /// it.
        /// </summary>
        List<DrarivexNjWorkplaceHandler> _workplaceHandlers;

        /// <summary>
        /// Null between StopHeadPolling and the next StartHeadPolling.
        /// </summary>
        TimerTask _timerTask;

        /// <summary>
        /// Cancels the current HandleNewHeadData run and is replaced at each start.
        /// </summary>
        System.Threading.CancellationTokenSource _tokenSource;

        /// <summary>
        /// Set only while AddCliptestLogMessagesToDatabase is on; null otherwise and after Dispose.
        /// </summary>
        private DRARIVEXLogging _logging;

        /// <summary>
        /// Defines the _backend
        /// </summary>
        private IBackend _backend;

        /// <summary>
        /// Key of the CustomDetail from which GetClipsToTest reads the module name; as a public
        /// static field, any change to it affects every instance.
        /// </summary>
        public static string ThirdParameterIdentifier = "NonJitModule";

        #endregion Private
    }
}
