/*
 * Production-server plug-in, exported through MEF, that ties scanner input and test events to a
 * backend for workplace handlers. Init stores the backend and creates the handler list, so the
 * client, scan and clip methods need Init to have run first. RegisterClient keeps one handler per
 * workplace. HandleScanMessage feeds scans into that handler's scan container. A handler's
 * ReadyStartTest event becomes a TestStart request, and a finished clip test can chain an empty
 * test. Settings are loaded from a settings file, shown through a lazily built view model and WPF
 * view, and written back from the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interface.SOLVIVIA.SettingsControl;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.SOLVIVIA
{
    [Export(typeof(IProductionServer))]
    public class SolviviaProcessor : IProductionServer, IDisposable
    {
        #region Attributes

        /// <summary>
        /// File name only; LoadSettings and SaveSettings combine it with the subfolders and, for
        /// saving, with SettingsBase.DefaultFolder.
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Interface.Solvivia.settings";
        /// <summary>
        /// Holds the loaded settings, or defaults when loading fails; it supplies PathToModulelist
        /// for module-list lookups and GetInfo.
        /// </summary>
        private Settings _settings;
        private SettingsViewModel _viewModel;
        private UserControl _uiControl;

        /// <summary>
        /// Backend
        /// </summary>
        private IBackend _backend;

        #endregion

        #region Events

        /// <summary>
        /// Raised both when a handler reports it is ready and when a finished clip test is followed
        /// by an empty test.
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;

        private void OnTestStart(ProductionInterfaceRequestEventArgs e)
        {
            TestStart?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;

        public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;

        public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;

        public event EventHandler<EventArgs> SettingsChanged;

        public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;
        
        protected void OnSettingsChanged(EventArgs e)
        {
            SettingsChanged?.Invoke(this, e);
        }

        public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;
        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            ErrorOccured?.Invoke(this, e);
        }

        #endregion

        #region Properties

        public string Name => "SOLVIVIA GROUP";

        /// <summary>
        /// Creates the view model on first use and subscribes its SettingsChanged once, so later
        /// reads return the same instance with a single subscription.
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

        /// <summary>
        /// Builds the same view model as the ViewModel property when none exists yet, then creates
        /// the SettingsView once and caches it; the view model keeps a reference back to the view.
        /// </summary>
        public UserControl UiElement
        {
            get
            {
                // Check whether the ui-component was initialized with the service
                // If not, just create a dummy-ui (should never be the case)
                if (_viewModel == null)
                {
                    _viewModel = new SettingsViewModel();
                    _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                }

                // check if ui-component was already initialized and create it if not
                if (_uiControl != null)
                {
                    return _uiControl;
                }

                var view = new SettingsView
                {
                    DataContext = _viewModel
                };
                _viewModel.View = view;
                _uiControl = view;

                return _uiControl;
            }
        }

        public bool ClipsToTestAvailable => true;

        /// <summary>
        /// Explicit interface member that hands the same cached WPF control out as an object.
        /// </summary>
        object IProductionServer.UiElement => UiElement;

        /// <summary>
        /// Ignores the backend argument and reloads the settings from file into the view model.
        /// </summary>
        public void CheckSettingsChanged(IBackend backend) => UpdateSettings();

        public void OperatorChanged(string clientId, string operatorName) { }

        /// <summary>
        /// ToList takes a snapshot of the client ids first, because UnregisterClient removes
        /// entries from the list being walked; before Init the list is null and nothing happens.
        /// </summary>
        public void UnregisterAllClients() => _workplaceHandlers?.Select(x => x.ClientId).ToList().ForEach(UnregisterClient);

        #endregion

        #region Methods

        /// <summary>
        /// Always returns true; a settings load problem is only logged, and the error text is not
        /// passed back to the caller.
        /// </summary>
        public bool Init(IBackend backend, out string error)
        {
            error = string.Empty;
            // Settings are loaded before the backend and handler list are stored; LoadSettings
            // does not touch either of them.
            LoadSettings(out error);

            _backend = backend;
            _workplaceHandlers = new List<WorkplaceHandler>();
            
            return true;
        }

        public void SaveSettings()
        {
            // Builds the full path under SettingsBase.DefaultFolder, unlike the relative path used
            // when LoadSettings saves a missing file.
            SaveSettings(Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
        }

        /// <summary>
        /// Failures are never thrown to the caller: a write error reported in the result is logged
        /// as Error, and any exception is logged as Fatal.
        /// </summary>
        public void SaveSettings(string path)
        {
            try
            {
                // The view model's current values replace _settings before writing, so the file
                // reflects the UI state rather than what was last loaded.
                _settings = ViewModel.Save();

                var result = SettingsBase.Write(_settings, path);
                Logger.Log(LogLevels.Trace, $"Saved settings with result {result.Result}");
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
            }
        }

        /// <summary>
        /// Any exception falls back to SettingsBase defaults, so _settings is only null if
        /// producing those defaults also fails.
        /// </summary>
        private void LoadSettings(out string error)
        {
            error = string.Empty;
            try
            {
                var path = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);

                // Load previously saved settings if available
                // Check if default settings should be used or file only contains custom user values.
                var result = SettingsBase.Read<Settings>(path);
                Logger.Log(LogLevels.Trace, $"Loaded settings with result {result.Result}");
                if (result.Exception != null)
                {
                    Logger.Log(LogLevels.Error, result.Exception);
                }

                // A read that returns no settings object falls back to the class's own defaults.
                _settings = result.CurrentSettings ?? Settings.GetDefaults();

                // The defaults are written out only when version directories are off and no
                // settings file exists yet under the default folder.
                if (SettingsBase.UseVersionDirectories || File.Exists(Path.Combine(SettingsBase.DefaultFolder, path)))
                {
                    return;
                }

                SaveSettings(path);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
                // Second fallback; an exception from producing these defaults is logged as well.
                _settings = SettingsBase.GetDefaults<Settings>(out var ex);
                if (ex != null)
                {
                    Logger.Log(LogLevels.Fatal, ex);
                }
            }
        }

        private void _viewModel_SettingsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(e);
        }

        #endregion

        #region Server

        #region Properties

        /// <summary>
        /// Each read calls the backend's connection test again, and each call writes a trace log
        /// line.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return TestConnection(out var error);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The stopwatch wraps the backend call so that the duration is logged even when the call
        /// throws; the exception itself still reaches the caller.
        /// </summary>
        public bool TestConnection(out string error)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                return _backend.TestConnection(out error);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(SolviviaProcessor)}.{nameof(TestConnection)} - Duration: {sw.Elapsed}");
            }
        }
        #endregion

        #endregion

        #region Client

        #region Attributes

        /// <summary>
        /// One handler per workplace; it is created by Init and set to null by Dispose.
        /// </summary>
        private List<WorkplaceHandler> _workplaceHandlers;

        #endregion

        #region Methods

        /// <summary>
        /// A null clientId or null settings returns before the try block, so no duration is logged
        /// for that case.
        /// </summary>
        public void RegisterClient(string clientId, Base.ClientSettings.ClientSettings settings)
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
                // Handlers are matched by workplace, not by client id. A second client on the same
                // workplace only updates the settings, and the handler keeps the client id it was
                // created with.
                var wph = _workplaceHandlers.FirstOrDefault(x => x.Workplace.Equals(settings.Processing.Workplace));
                if (wph != null)
                {
                    wph.UpdateSettings(settings);
                    return;
                }

                // New handlers are SolviviaWorkplaceHandler instances, and their ready event
                // drives TestStart through WorkplaceHandler_ReadyStartTest.
                wph = new SolviviaWorkplaceHandler(clientId, settings);
                wph.ReadyStartTest += WorkplaceHandler_ReadyStartTest;
                _workplaceHandlers.Add(wph);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(SolviviaProcessor)}.{nameof(RegisterClient)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Removes every handler created with this client id and detaches the ready event, so a
        /// removed handler can no longer start tests.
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

                // ToList copies the matches so that removing them inside the loop does not change
                // the sequence being walked.
                var wplist = _workplaceHandlers.Where(x => x.ClientId.Equals(clientId)).ToList();
                foreach (var wph in wplist)
                {
                    wph.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
                    _workplaceHandlers.Remove(wph);
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(SolviviaProcessor)}.{nameof(UnregisterClient)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Only Finished tests cause any action; every other status returns true. A false return
        /// means no handler for the workplace, or an exception that has already been logged.
        /// </summary>
        private bool UpdateProcessStatus(Test test)
        {
            try
            {
                switch (test.Status)
                {
                    case TestStatus.Finished:
                        var wph = _workplaceHandlers.FirstOrDefault(x => x.Workplace.Equals(test.Workplace));
                        if (wph == null)
                        {
                            Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {test.Workplace}");
                            return false;
                        }

                        // When a clip test finishes and the handler's settings ask for it, the
                        // scan container is switched to an empty test and a new start request is
                        // raised with the same sequence id. In every other finished case the
                        // container is reset.
                        if (test.Type == TestType.ClipTest && wph.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                        {
                            wph.ScanContainer.TestType = TestType.EmptyTest;
                            // The order number fills both the second and the fourth constructor
                            // argument, the same as in WorkplaceHandler_ReadyStartTest.
                            var req = new ProductionInterfaceRequest(wph.Workplace, wph.ScanContainer.OrderNumber, wph.ScanContainer.Board, wph.ScanContainer.OrderNumber, wph.ScanContainer.TestType, null);
                            OnTestStart(new ProductionInterfaceRequestEventArgs(req, true, test.SequenceId, test.CustomScans?.Select(cs => new Scan(cs, cs))));

                        }
                        else
                        {
                            // Clears the scan state for this sequence so that the next test starts
                            // from a fresh scan sequence.
                            wph.ScanContainer.Reset(test.SequenceId, false);
                        }

                        break;
                    default:
                        //Unimportant
                        break;
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
                return false;
            }
        }

        /// <summary>
        /// The newStatus argument is unused; a known workplace just has its scan container reset
        /// with true, and an unknown one is only logged.
        /// </summary>
        public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
        {
            var wph = _workplaceHandlers?.FirstOrDefault(x => x.Workplace.Equals(workplace));
            if (wph == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found for workplace {workplace}");
                return;
            }

            wph.ScanContainer?.Reset(true);
        }

        /// <summary>
        /// The sender must be a WorkplaceHandler, because the request is built from that handler's
        /// scan container and settings.
        /// </summary>
        private void WorkplaceHandler_ReadyStartTest(object sender, ReadyStartTestEventArgs e)
        {
            var wph = sender as WorkplaceHandler;
            if (wph == null)
            {
                Logger.Log(LogLevels.Error, $"WorkplaceHandler not found.");
                return;
            }

            var req = new ProductionInterfaceRequest(wph.Workplace, wph.ScanContainer.OrderNumber, wph.ScanContainer.Board, wph.ScanContainer.OrderNumber, wph.ScanContainer.TestType, null);
            // The second argument tells listeners whether an empty test will follow this clip
            // test, taken from the handler's settings.
            OnTestStart(new ProductionInterfaceRequestEventArgs(req, wph.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest, e.SequenceId, e.CustomScans));
        }

        #region INCOS Specific Methods

        /// <summary>
        /// Returns an empty list when the workplace or its scan container is unknown. Without a
        /// scanned module list the backend is asked directly; with modules, the list goes through
        /// CheckModules and then a module-based clip lookup.
        /// </summary>
        public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
        {
            var wph = _workplaceHandlers.FirstOrDefault(x => x.Workplace.Equals(workplace));
            if (wph?.ScanContainer == null)
            {
                return new List<int>();
            }

            //No module list set
            if (!wph.ScanContainer.Modules.Any())
            {
                // No modules scanned, so the clip lookup falls back to the board, ksk and
                // workplace values.
                return _backend.GetClipsToTest(ksk, board, workplace, filterClipsByWorkplace);
            }

            // A null result from CheckModules is treated as a failure, which is logged and also
            // reported to listeners through ErrorOccured.
            var mappedKsk = _backend.CheckModules(wph.ScanContainer.Modules.Select(scan => scan.Data).ToList());
            if (mappedKsk == null)
            {
                //error logging
                string msg = $"Error during checking the modules='{string.Join(" ", wph.ScanContainer.Modules)}'";
                Logger.Log(LogLevels.Error, msg);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(wph.ClientId, DateTime.UtcNow, LogLevels.Error, msg));
                return new List<int>();
            }


            if (mappedKsk.Any())
            {
                //error logging
                string msg = $"No mappings found for modules='{string.Join(" ", mappedKsk)}'";
                Logger.Log(LogLevels.Error, msg);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(wph.ClientId, DateTime.UtcNow, LogLevels.Error, msg));
                return new List<int>();
            }

            // The module data strings are passed again for the lookup; a null or empty result is
            // reported as an error and gives an empty list.
            var clipsMapped = _backend.GetClipsToTest(wph.ScanContainer.Modules.Select(scan => scan.Data).ToList())?.ToList();

            if (clipsMapped == null || !clipsMapped.Any())
            {
                //error logging
                string msg = $"No test data found for modules={string.Join(" ", wph.ScanContainer.Modules)}";
                Logger.Log(LogLevels.Error, msg);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(wph.ClientId, DateTime.UtcNow, LogLevels.Error, msg));
                return new List<int>();
            }

            return clipsMapped;
        }

        public void WriteErrorLog(Test test)
        { }
        public void WriteClipLog(Test test)
        {
            _backend.WriteClipLog(new ExportTest(test));
        }

        public void WriteClipsToTest(ExportTest exportTest)
        {
            //Nothing to do.
        }
        #endregion
        #endregion
        #endregion

        #region Events

        public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                if (e.Test == null)
                {
                    Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null");
                    return;
                }

                var test = e.Test;

                if (!UpdateProcessStatus(test))
                {
                    Logger.Log(LogLevels.Error, $"Error updating process status for workplace={test.Workplace}");
                }
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(SolviviaProcessor)}.{nameof(TestProcessor_TestChangedEvent)} - Duration: {sw.Elapsed}");
            }
        }

        public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
        {
            //not used
            return;
        }

        public bool ResetProcessStatus(string workplace, TestType type, string board)
        {
            return true;
        }
        #endregion

        #region Info

        /// <summary>
        /// Any exception is logged, and whatever elements were added before it are still returned.
        /// PathToModulelist needs _settings, and Workplaces needs Init to have run.
        /// </summary>
        public XElement GetInfo()
        {
            var info = new XElement("ProductionServerInterface");
            try
            {
                info.Add(new XElement("State", $"{TestConnection(out var error)}"));
                info.Add(new XElement("Name", Name ?? ""));
                info.Add(new XElement("PathToModulelist", _settings.PathToModulelist));
                info.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace))));

                var assemblyName = Assembly.GetExecutingAssembly().GetName();
                info.Add(new XElement("AssemblyName", assemblyName.Name));
                info.Add(new XElement("AssemblyVersion", assemblyName.Version));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }

            return info;
        }

        /// <summary>
        /// Status is true only when the backend connection test succeeds. An exception, such as
        /// calling this before Init, gives a false status with the exception text as a detail.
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
                    Key = StatusDetailKeys.Workplaces,
                    Value = string.Join("|", _workplaceHandlers.Select(wph => wph.Settings.Processing.Workplace)) ?? ""
                });
                return status;
            }
            catch (Exception e)
            {
                status.Status = false;
                status.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.Exception,
                    Value = $"{e}"
                });
                return status;
            }
        }

        #endregion

        #region ScannerConfiguration
        /// <summary>
        /// The workplace lookup comes before the null check on the message. Every path, including
        /// exceptions, returns a ReturnContainer instead of throwing, and on success it carries the
        /// next scan expected in the sequence.
        /// </summary>
        public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
        {
            try
            {
                // An unknown workplace, or one without a scan container, is reported as an error
                // before the message is looked at.
                var wph = _workplaceHandlers.FirstOrDefault(x => x.Workplace.Equals(workplace));
                if (wph?.ScanContainer == null)
                {
                    return new ReturnContainer(ResultCode.Error, $"Workplace {workplace} unknown");
                }
                
                if (scanMessage == null)
                {
                    Logger.Log(LogLevels.Error, "Scan message is null.");
                    return new ReturnContainer(ResultCode.Error, "Scan message is null");
                }

                // With order checking off, any message is accepted in any order, and a TestModule
                // message still loads its module list file.
                if (!checkScanOrder)
                {
                    if (scanMessage.MessageType == ScannerMessageType.TestModule)
                    {
                        wph.ScanContainer.Modules = ReadModulesFromFile(clientId, scanMessage.Data);
                    }

                    wph.ScanContainer.HandleScannerMessage(scanMessage);
                    return new ReturnContainer(ResultCode.Success, wph.ScanContainer.GetNextScanInSequence(scanMessage));
                }

                // The expected scan is compared by id with the message's setting id; on a mismatch
                // nothing is stored and the expected scan is returned so the client can prompt for
                // it.
                var expectedScan = wph.ScanContainer.GetNextScanInSequence(scanMessage);
                if (expectedScan.Id != scanMessage.MessageSettingId)
                {
                    return new ReturnContainer(ResultCode.Error, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {expectedScan.MessageType}", expectedScan);
                }

                // For TestModule scans the scanned data is a file name, and its lines become the
                // container's module list before the message itself is handled.
                if (scanMessage.MessageType == ScannerMessageType.TestModule)
                {
                    wph.ScanContainer.Modules = ReadModulesFromFile(clientId, scanMessage.Data);
                }
                wph.ScanContainer.HandleScannerMessage(scanMessage);

                return new ReturnContainer(ResultCode.Success, wph.ScanContainer.GetNextScanInSequence(scanMessage));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
                return new ReturnContainer(ResultCode.Error, $"{e}");
            }
        }

        /// <summary>
        /// Returns an empty list, and raises a warning through ErrorOccured, when the name points
        /// outside the module folder or the file is missing; otherwise each remaining line becomes
        /// a Scan.
        /// </summary>
        private List<Scan> ReadModulesFromFile(string clientId, string fileName)
        {
            // When fileName is an absolute path, Path.Combine returns it unchanged, so the folder
            // check below is what confines the lookup.
            var path = Path.Combine(_settings.PathToModulelist, fileName);
            if (!IsInsideFolder(_settings.PathToModulelist, path))
            {
                var msg = $"File {fileName} is not located in the module list folder.";
                Logger.Log(LogLevels.Warn, msg);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, msg));
                return new List<Scan>();
            }

            if (!File.Exists(path))
            {
                var msg = $"File {path} not found.";
                Logger.Log(LogLevels.Warn, msg);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, msg));
                return new List<Scan>();
            }

            // Select(module => module) returns each line unchanged; ToList gives a mutable list
            // for the removal below.
            var lines = File.ReadAllLines(path).Select(module => module).ToList();
            // Drops the first line of the file. An empty file makes First throw, and
            // HandleScanMessage's catch turns that into an Error result.
            lines.Remove(lines.First());

            var ret = lines.Select(m => new Scan(m, m)).ToList();
            return ret;
        }

        /// <summary>
        /// Resolves both paths to full form, so segments like .. are applied before comparing. For
        /// example, folder C:\mods with path C:\mods\..\x.txt resolves to C:\x.txt and fails.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty or null folder is treated as the current directory.
            var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator keeps C:\mods2\a.txt from matching folder C:\mods, because
            // the prefix must be C:\mods\ rather than C:\mods.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }

            // The comparison ignores case, so C:\MODS\a.txt counts as inside C:\mods.
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reloads from file, overwriting _settings, and then pushes the values into the view
        /// model, creating it if needed.
        /// </summary>
        public void UpdateSettings()
        {
            string error;
            LoadSettings(out error);
            ViewModel.Update(_settings);
        }
        #endregion

        /// <summary>
        /// Used for mapping the anonymous object when sending the Process- and/or ProcessUnit id
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SendAnonymousObject(DataContainer data)
        {
            return true;
        }

        /// <summary>
        /// Only clip tests get the requested name; any other test type gets a Variant with default
        /// fields.
        /// </summary>
        public Variant GetVariant(string clientId, string variantName, string kskType, TestType testType)
        {
            var variant = new Variant();
            if (testType == TestType.ClipTest)
            {
                variant.Name = variantName;
            }
            return variant;
        }

        /// <summary>
        /// Passes the backend result through as it is, including null or an empty sequence.
        /// </summary>
        public IEnumerable<Variant> GetVariants(string clientId)
        {
            var variants = _backend.GetVariants();
            if (variants == null || !variants.Any())
            {
                return variants;
            }
            return variants;
        }

        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            //nothing to do
        }

        public bool CanTestBeFinished(Test test)
        {
            return true;
        }

        T IProductionServer.GetValue<T>(BackendValueTypes type)
        {
            return default(T);
        }

        #region Session handling

        /// <summary>
        /// Looks up the handler by client id, not by workplace. Session types and client types are
        /// ignored; a match only resets its scan container.
        /// </summary>
        public void RegisterSession(string clientId, ISessionProcessor session, 
            ClientType clientType)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                if (clientId == null)
                {
                    return;
                }
                var wph = _workplaceHandlers.FirstOrDefault(x => x.ClientId.Equals(clientId));
                if (wph == null)
                {
                    return;
                }

                // Resetting here makes a new session start its scan sequence from the beginning.
                wph.ScanContainer.Reset(true);
                return;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return;
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{nameof(RegisterSession)} - Duration: {sw.Elapsed}");
            }
        }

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
                Logger.Log(LogLevels.Trace, $"{GetType().Name}.{nameof(UnregisterSession)} - Duration: {sw.Elapsed}");
            }
        }

        #endregion

        #region IDispose
        private bool _disposed;
        /// <summary>
        /// Standard dispose pattern: disposes the backend and empties the handler list only when
        /// called from Dispose, and the _disposed flag makes further calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _backend?.Dispose();
                    _backend = null;

                    _workplaceHandlers?.Clear();
                    _workplaceHandlers = null;
                }

                // Set even when disposing is false, so a later Dispose(true) call would skip the
                // backend cleanup.
                _disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
