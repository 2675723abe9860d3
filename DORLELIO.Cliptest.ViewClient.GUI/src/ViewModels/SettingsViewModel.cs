/*
 * Keeps the client settings as a set of child view models and moves them between the UI, the RS232
 * scanner and receiver layer and the Communication service. Saving collects every child's values
 * into a new ClientSettings through Save and sends it with Communication.SetSettings. The Set
 * response can request the settings back, and the Get response deserializes them and hands them to
 * ApplySettings. ApplySettings restarts scanners and receivers, pushes the values back into the
 * children through Update and raises the operator-view and settings-loaded events. The in-progress
 * flags bracket each request, are cleared by the response or exception handlers, and gate the
 * discard, import and export commands.
 */
#nullable enable
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.Logic;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// Represents the view model for the view <see cref="SettingsView"/>. This is the main view the contains the settings.
    /// </summary>
    public partial class SettingsViewModel : PageViewModelBase
    {
        #region Private member

        /// <summary>
        /// Restarted by ApplySettings with each new configuration. ApplySettings dereferences it
        /// without a null check, so it must be assigned before settings are applied; Dispose
        /// releases it and sets it to null.
        /// </summary>
        private RS232Operations? _rs232Operations;
        /// <summary>
        /// Chooses what a successful Set response does. True, set by the save command, makes the
        /// handler request the settings again so they are applied back from the service; false, set
        /// by SaveChanges, only raises SettingsSaved.
        /// </summary>
        private bool _getSettingWasSuccessFul;
        /// <summary>
        /// Used by the save command to close the operator windows before sending; the
        /// null-forgiving operator means the command assumes it has been assigned.
        /// </summary>
        private OperatorWindowManager? _operatorWindowManager;

        #endregion


        #region Public Properties

        #region General
        /// <summary>
        /// Starts as null despite its non-nullable type, so the commands and Save, which read
        /// General, throw if it is used before assignment; the other section fields below follow
        /// the same rule.
        /// </summary>
        private GeneralSettingsViewModel _general = null!;

        /// <summary>
        /// Container for general settings.
        /// </summary>
        public GeneralSettingsViewModel General
        {
            get => _general;
            set
            {
                // Skips the notification when the same value is assigned again; every property
                // with a backing field here follows this pattern.
                if (value == _general) return;
                _general = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Processing
        private ProcessingSettingsViewModel _processing = null!;

        /// <summary>
        /// Container for all tolerances and limits.
        /// </summary>
        public ProcessingSettingsViewModel Processing
        {
            get => _processing;
            set
            {
                if (value == _processing) return;
                _processing = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Scanners
        private ScannersListSettingsViewModel _scanners = null!;

        /// <summary>
        /// Container for all available scanners.
        /// </summary>
        public ScannersListSettingsViewModel Scanners
        {
            get => _scanners;
            set
            {
                if (value == _scanners) return;
                _scanners = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Scan Code Settings
        private ScanCodeSettingsViewModel _scanCodeSettings = null!;

        /// <summary>
        /// Container for ecr protocol settings.
        /// </summary>
        public ScanCodeSettingsViewModel ScanCodeSettings
        {
            get => _scanCodeSettings;
            set
            {
                if (value == _scanCodeSettings) return;
                _scanCodeSettings = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Receivers
        private ReceiversListSettingsViewModel _receivers = null!;

        /// <summary>
        /// Container for all available external receivers.
        /// </summary>
        public ReceiversListSettingsViewModel Receivers
        {
            get => _receivers;
            set
            {
                if (value == _receivers) return;
                _receivers = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Monitor
        private MonitorSettingsViewModel _monitor = null!;

        /// <summary>
        /// Container for additional generic monitor settings.
        /// </summary>
        public MonitorSettingsViewModel Monitor
        {
            get => _monitor;
            set
            {
                if (value == _monitor) return;
                _monitor = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Display
        private DisplaySettingsViewModel _display = null!;

        /// <summary>
        /// Container for display layout.
        /// </summary>
        public DisplaySettingsViewModel Display
        {
            get => _display;
            set
            {
                if (value == _display) return;
                _display = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Operators
        private OperatorsListViewModel _operatorsSettings = null!;

        /// <summary>
        /// Container for operator list.
        /// </summary>
        public OperatorsListViewModel OperatorsSettings
        {
            get => _operatorsSettings;
            set
            {
                if (value == _operatorsSettings) return;
                _operatorsSettings = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Counter
        private CounterSettingListViewModel _counterEvents = null!;

        /// <summary>
        /// Container for packaging counter events.
        /// </summary>
        public CounterSettingListViewModel CounterEvents
        {
            get => _counterEvents;
            set
            {
                if (value == _counterEvents) return;
                _counterEvents = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Printing
        private PrintingSettingListViewModel _printingEvents = null!;

        /// <summary>
        /// Container for packaging printing events.
        /// </summary>
        public PrintingSettingListViewModel PrintingEvents
        {
            get => _printingEvents;
            set
            {
                if (value == _printingEvents) return;
                _printingEvents = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Settings LastUpdate
        /// <summary>
        /// Stamped with DateTime.UtcNow by Update, so it holds UTC rather than local time.
        /// </summary>
        private DateTime _lastUpdate;

        /// <summary>
        /// Gets or sets last update.
        /// </summary>
        public DateTime LastUpdate
        {
            get => _lastUpdate;
            set
            {
                if (value == _lastUpdate) return;
                _lastUpdate = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region HasDefaultValues
        /// <summary>
        /// False once Update has run and true again after HideSettings; while true, the save
        /// command stops after the local save and the discard command sends no request.
        /// </summary>
        private bool _hasDefaultValues;

        /// <summary>
        /// Gets or sets if client setting has default values.
        /// </summary>
        public bool HasDefaultValues
        {
            get => _hasDefaultValues;
            set
            {
                if (value == _hasDefaultValues) return;
                _hasDefaultValues = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region UnsavedChanges
        private bool _unsavedChanges;

        /// <summary>
        /// Gets or sets if the current settings have unsaved changes.
        /// </summary>
        public bool UnsavedChanges
        {
            get => _unsavedChanges;
            set
            {
                if (value == _unsavedChanges) return;
                _unsavedChanges = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region SettingsChanged
        /// <summary>
        /// Static, so one flag is shared by every SettingsViewModel; ApplySettings clears it and a
        /// successful import sets it again.
        /// </summary>
        private static bool _settingsChanged;

        /// <summary>
        /// Gets or sets if the current setting have changed and new setting has to be applied.
        /// </summary>
        public static bool SettingsChanged
        {
            get => _settingsChanged;
            set
            {
                if (value == _settingsChanged) return;
                _settingsChanged = value;
                // A static property has no instance to raise PropertyChanged for, so it raises the
                // static SettingsPropertyChanged event instead.
                OnSettingsPropertyChanged();
            }
        }
        #endregion

        #region LoginIsRequired
        /// <summary>
        /// Copied from OperatorSettings.EnableAuthentication each time ApplySettings runs.
        /// </summary>
        private bool _loginIsRequired;

        /// <summary>
        /// Gets or sets if login is active.
        /// </summary>
        public bool LoginIsRequired
        {
            get => _loginIsRequired;
            set
            {
                if (value == _loginIsRequired) return;
                _loginIsRequired = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region GetSettingsIsRunning
        /// <summary>
        /// Set while a Get request is pending and cleared by the Get response handler or the Get
        /// branch of the exception handler; while true, import and export are disabled.
        /// </summary>
        private bool _getSettingsIsInProgress;

        /// <summary>
        /// Gets or sets if loading the settings is in progress.
        /// </summary>
        public bool GetSettingsIsInProgress
        {
            get => _getSettingsIsInProgress;
            set
            {
                if (value == _getSettingsIsInProgress) return;
                _getSettingsIsInProgress = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region SetSettingsIsRunning
        /// <summary>
        /// Set while a Set request is pending and cleared by the Set response handler or the Set
        /// branch of the exception handler; while true, discard is disabled.
        /// </summary>
        private bool _setSettingsIsInProgress;

        /// <summary>
        /// Gets or sets if saving the settings is in progress.
        /// </summary>
        public bool SetSettingsIsInProgress
        {
            get => _setSettingsIsInProgress;
            set
            {
                if (value == _setSettingsIsInProgress) return;
                _setSettingsIsInProgress = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region TestIsRunning
        private bool _testIsRunning;

        /// <summary>
        /// Gets or sets if a test is running.
        /// </summary>
        public bool TestIsRunning
        {
            get => _testIsRunning;
            set
            {
                if (value == _testIsRunning) return;
                _testIsRunning = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region ClientSettings
        /// <summary>
        /// Holds the last container passed to ApplySettings, not the edits currently held in the
        /// child view models; export writes this object and import takes its Workplace.
        /// </summary>
        private ClientSettings _clientSettings = null!;

        /// <summary>
        /// Gets or sets the value describing clientSettings.
        /// </summary>
        public ClientSettings ClientSettings
        {
            get => _clientSettings;
            private set
            {
                if (value == _clientSettings) return;
                _clientSettings = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Internals
        /// <summary>
        /// Gets or sets the value describing internals.
        /// </summary>
        public bool OperatorIsLoggedIn { get; set; }

        /// <summary>
        /// Gets or sets the value describing isAdm.
        /// </summary>
        public bool AdminIsLoggedIn { get; set; }
        #endregion

        #endregion

        #region Events

        #region SaveSettingsRequested
        public event EventHandler? SaveSettingsRequested;

        private void OnSaveSettingsRequested()
        {
            SaveSettingsRequested?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region ScanReceived
        public event EventHandler<ScannerReceivedEventArgs>? ScanReceived;

        private void OnScanReceived(ScannerReceivedEventArgs args)
        {
            ScanReceived?.Invoke(this, args);
        }
        #endregion

        #region SettingsPropertyChanged
        public static event EventHandler? SettingsPropertyChanged;

        private static void OnSettingsPropertyChanged()
        {
            // Raised with a null sender because the event is static.
            SettingsPropertyChanged?.Invoke(null, EventArgs.Empty);
        }
        #endregion

        #region SettingsLoaded
        public static event EventHandler<SettingsSavedEventArgs>? SettingsLoaded;

        private static void OnSettingsLoaded(SettingsViewModel settings)
        {
            // The arguments wrap this view model itself, so listeners read the freshly applied
            // values from it.
            SettingsLoaded?.Invoke(null, new SettingsSavedEventArgs(settings));
        }
        #endregion

        #region SettingsSaved
        public event EventHandler? SettingsSaved;

        private void OnSettingsSaved()
        {
            SettingsSaved?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region RequestShowOperatorViews
        /// <summary>
        /// Raised after settings are applied and after a failed save, so the operator windows
        /// closed by the save command reopen.
        /// </summary>
        public event EventHandler? RequestShowOperatorViews;

        private void OnRequestShowOperatorViews()
        {
            RequestShowOperatorViews?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #endregion

        #region Commands

        #region SaveChangesCommand
        /// <summary>
        /// Gets the value describing SaveChangesCommand.
        /// </summary>
        public ICommand SaveChangesCommand { get; private set; } = null!;

        /// <summary>
        /// Saves the changes to all settings and applies the settings immediately.
        /// </summary>
        /// <param name="parameter">The parameter is always ignored.</param>
        public async void SaveChangesCommand_ExecuteHandler(object parameter)
        {
            try
            {
                Logger.Log(LogLevels.Debug, "Saving the settings.");

                // A running test blocks the whole save, including the local part below.
                if (TestIsRunning)
                {
                    Logger.Log(LogLevels.Warn, "Settings are not saved while a test is running.");
                    return;
                }

                // General values are saved locally first, so they persist even when the remote
                // save below is skipped.
                General.SaveSettings();
                General.LogDebug.Update();

                // Without loaded remote settings or a Communication subscription only the local
                // save happens; for example, after HideSettings nothing is sent.
                if (HasDefaultValues || !Communication.IsSubscribed) return;

                // The operator windows and the progress dialog stay in this state until the Set
                // response or the Set branch of the exception handler closes the dialog and asks
                // for the views again.
                _operatorWindowManager!.CloseOperatorWindows();
                DialogManager.ShowProgressDialog(Resources.SettingsApplyChangesTitle, Resources.SettingsApplyChangesMessage, MainWindow!);
                Logger.Log(LogLevels.Debug, "Sending the settings.");

                // True makes the Set response request the settings back, so they are reapplied
                // through the Get response and ApplySettings.
                _getSettingWasSuccessFul = true;
                SetSettingsIsInProgress = true;
                // Save rebuilds a complete ClientSettings from the child view models, and it is
                // sent together with the local client ID.
                Communication.SetSettings(new SettingsMessage(General.LocalSettings!.ClientID, Save()));
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, because an async void handler has no
                // caller to receive them.
                Logger.Log(LogLevels.Error, e);
            }
        }

        /// <summary>
        /// Always true, so the command itself never disables saving; the handler checks
        /// TestIsRunning instead.
        /// </summary>
        private bool SaveChangesCommand_CanExecuteHandler(object b) => true;
        #endregion

        #region DiscardChangesCommand
        /// <summary>
        /// Gets the value describing DiscardChangesCommand.
        /// </summary>
        public ICommand DiscardChangesCommand { get; private set; } = null!;

        /// <summary>
        /// Discard all changes not saved and loads the latest settings.
        /// </summary>
        /// <param name="parameter">The parameter is always ignored.</param>
        private async void DiscardChangesCommand_ExecuteHandler(object? parameter)
        {
            // Reloads the local General settings first; the remote part is requested only when
            // remote settings were loaded before.
            General.LoadSettings();

            if (!HasDefaultValues)
            {
                DialogManager.ShowProgressDialog(Resources.SettingsDiscardChangesTitle, Resources.SettingsDiscardChangesMessage, MainWindow!);

                // The Get response reapplies the stored settings through ApplySettings, which
                // replaces the unsaved edits; that handler closes the progress dialog and clears
                // this flag.
                GetSettingsIsInProgress = true;
                Communication.GetSettings(General.LocalSettings!.ClientID, ProcessActions.Get);
            }
        }

        /// <summary>
        /// Disabled while a save is pending, so no reload is requested while a Set response is
        /// still outstanding.
        /// </summary>
        private bool DiscardChangesCommand_CanExecuteHandler(object b) => !SetSettingsIsInProgress;
        #endregion

        #region ImportCommand
        /// <summary>
        /// Gets the value describing ImportCommand.
        /// </summary>
        public ICommand ImportCommand { get; private set; } = null!;

        /// <summary>
        /// Imports settings from an XML file and applies them.
        /// </summary>
        /// <param name="parameter">The parameter is always ignored.</param>
        private async void ImportCommand_ExecuteHandler(object? parameter)
        {
            try
            {
                // The using declaration disposes the Windows Forms dialog when the method ends.
                using var dialog = new OpenFileDialog();
                dialog.Title = Resources.SettingsImportFileDialogTitle;
                dialog.Filter = Resources.FileFilterXmlFiles;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var saveStream = dialog.OpenFile();
                    // The whole file is read as XML; a file that is not valid XML ends in the
                    // catch below and is only logged.
                    var doc = XElement.Load(saveStream);
                    bool clientIdMatches;

                    // First tries the file as a serialized ClientSettings; if that fails,
                    // CreateOrUpdate builds one from the XML text.
                    if (!Helper.TryDeserialize(doc, out ClientSettings? clientSettings))
                    {
                        clientSettings = ClientSettings.CreateOrUpdate(doc.ToString(), out clientIdMatches);
                    }

                    // The import never changes the workplace: the currently applied value replaces
                    // whatever the file held.
                    clientSettings!.Processing.Workplace = ClientSettings.Processing.Workplace;

                    // ApplySettings restarts the hardware with the imported values and clears
                    // SettingsChanged, so the flag is set afterwards to mark the imported values
                    // as not yet sent to the service.
                    ApplySettings(clientSettings);
                    SettingsChanged = true;
                }
            }

            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        /// <summary>
        /// Disabled while a Get is running, because its response calls ApplySettings and would
        /// replace the imported values.
        /// </summary>
        private bool ImportCommand_CanExecuteHandler(object b) => !GetSettingsIsInProgress;
        #endregion

        #region ExportCommand
        /// <summary>
        /// Gets the value describing ExportCommand.
        /// </summary>
        public ICommand ExportCommand { get; private set; } = null!;

        /// <summary>
        /// Exports the current settings to an XML file.
        /// </summary>
        /// <param name="parameter">The parameter is always ignored.</param>
        private async void ExportCommand_ExecuteHandler(object? parameter)
        {
            try
            {
                using var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = Resources.SettingsExportFileDialogTitle;
                saveFileDialog.Filter = Resources.FileFilterXmlFiles;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using var saveStream = saveFileDialog.OpenFile();
                    // Writes the last applied ClientSettings, so edits made in the view since then
                    // and not yet applied are not included in the file.
                    Helper.Serialize(ClientSettings, false).Save(saveStream);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        /// <summary>
        /// Disabled while a Get is running, so the file does not capture settings that are about to
        /// be replaced.
        /// </summary>
        private bool ExportCommand_CanExecuteHandler(object b) => !GetSettingsIsInProgress;
        #endregion

        #endregion
        

        #region Public Methods

        /// <summary>
        /// Gets the current settings from <see cref="Settings"/> container.
        /// </summary>
        /// <returns>Returns the current settings.</returns>
        public ClientSettings Save()
        {
            Logger.Log(LogLevels.Debug, Resources.LogMessageRuling);

            // A new container is built on each call, and each section comes from the matching
            // child's Save, the reverse of what Update reads.
            var containerOut = new ClientSettings();

            // General is saved through its own store and does not go into the returned container.
            General.SaveSettings();
            containerOut.Processing = Processing.Save();

            containerOut.Scanners = Scanners.SaveScanner();
            containerOut.ScannerMessageConfiguration = ScanCodeSettings.Save();
            containerOut.Receivers = Receivers.Save();
            containerOut.Monitor = Monitor.Save();
            containerOut.Display = Display.Save();
            containerOut.OperatorSettings = OperatorsSettings.Save();
            containerOut.CounterEvents = CounterEvents.Save();
            containerOut.PrintingEvents = PrintingEvents.Save();
            // The printing switch is stored beside the event list, matching the two arguments
            // Update passes to PrintingEvents.
            containerOut.PrintingIsEnabled = PrintingEvents.IsEnabled;
            // ExpertView is a static flag of the base class, so the value saved here is the one
            // shared by all pages.
            containerOut.ExpertView = PageViewModelBase.ExpertView;

            Logger.Log(LogLevels.Debug, Resources.LogMessageSave);
            return containerOut;
        }

        /// <summary>
        /// Hides the settings and deactivates the editing of values.
        /// </summary>
        public void HideSettings()
        {
            // Only flags are set; the values held in the child view models stay as they were.
            HasDefaultValues = true;

            Processing.HasDefaultValues = true;
            Scanners.HasDefaultValues = true;
            Receivers.HasDefaultValues = true;
            Monitor.HasDefaultValues = true;
            Display.HasDefaultValues = true;

            OperatorsSettings.HasDefaultValues = true;
            CounterEvents.HasDefaultValues = true;
            PrintingEvents.HasDefaultValues = true;
        }

        /// <summary>
        /// Sets new values for all settings by the given new container.
        /// </summary>
        /// <param name="settings">Container with new settings.</param>
        public void Update(ClientSettings settings)
        {
            Logger.Log(LogLevels.Debug, Resources.LogMessageUpdate);

            // The null check runs after the log line, so a null argument still writes the update
            // message before throwing.
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            LastUpdate = DateTime.UtcNow;

            HasDefaultValues = false;

            // Written to the static base-class flag, so it takes effect on every page at once.
            PageViewModelBase.ExpertView = settings.ExpertView;

            Processing.Update(settings.Processing);
            Scanners.UpdateScanner(settings.Scanners);
            ScanCodeSettings.Update(settings.ScannerMessageConfiguration);
            Receivers.Update(settings.Receivers);
            Monitor.Update(settings.Monitor);
            Display.Update(settings.Display);

            OperatorsSettings.Update(settings.OperatorSettings);
            CounterEvents.Update(settings.CounterEvents);
            // The enabled switch travels beside the event list, mirroring how Save reads both
            // back.
            PrintingEvents.Update(settings.PrintingEvents, settings.PrintingIsEnabled);

            Logger.Log(LogLevels.Debug, "Requesting available print processors and test modes.");

            // Both lists are requested after every update; their responses arrive through
            // CommonTools_ResponseReceived and fill Processing and PrintingEvents.
            Communication.GetAvailablePrintProcessors();
            Communication.GetAvailableTestModes();
        }

        /// <summary>
        /// Saves all settings. Sends a CLIP-DS message containing the specific setting.
        /// </summary>
        public void SaveChanges()
        {
            // False makes the Set response raise SettingsSaved without requesting the settings
            // back, and no progress dialog is shown on this path.
            _getSettingWasSuccessFul = false;

            SetSettingsIsInProgress = true;
            Communication.SetSettings(new SettingsMessage(General.LocalSettings!.ClientID, Save()));
        }

        /// <summary>
        /// Adds layout event to a specific monitor and saves the changes done to the settings.
        /// </summary>
        /// <param name="e">Data container with all settings of the layout.</param>
        public void SaveChanges(LayoutSettingsEventArgs e)
        {
            try
            {
                // Matches on the layout Id; for example, a layout with Id 3 goes to the first
                // monitor whose configured layout also has Id 3.
                var monitor = Monitor.AvailableMonitors.FirstOrDefault(mon => mon.ConfiguredLayout.LayoutSettings.Id == e.Settings!.Id);

                // With no matching monitor nothing is changed or sent.
                if (monitor == null) return;

                monitor.ConfiguredLayout.LayoutSettings = e.Settings!;

                // Sends the complete container from Save, not only the changed layout.
                SaveChanges();
            }
            catch (Exception exception)
            {
                // Logged at Fatal level and not rethrown.
                Logger.Log(LogLevels.Fatal, exception);
            }
        }

        /// <see cref="PageViewModelBase.Dispose(bool)"/>
        protected override void Dispose(bool disposing)
        {
            // The inherited _disposed flag turns repeated Dispose calls into no-ops.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Detached so that Communication no longer calls into this instance after
                // disposal.
                Communication.ResponseReceived -= CommonTools_ResponseReceived;
                Communication.ExceptionOccured -= CommonTools_ExceptionOccured;

                if (_rs232Operations != null)
                {
                    // Detaching before disposing stops scans from being forwarded during teardown.
                    _rs232Operations.ScanReceived -= DataLogic_ScanReceived;
                    _rs232Operations.Dispose();
                    _rs232Operations = null;
                }

                if (OperatorsSettings != null)
                {
                    OperatorsSettings.Dispose();
                    // Assigning null! clears the reference while keeping the property
                    // non-nullable, and the setter raises PropertyChanged for the change.
                    OperatorsSettings = null!;
                }

                if (Monitor != null) Monitor.RequestSettingsSave -= SaveChangesRequested;

                if (Display != null)
                {
                    Display.Dispose();
                    Display = null!;
                }
            }

            // Set even when disposing is false, so any later call returns early.
            _disposed = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// applies deserialized settings.
        /// </summary>
        /// <param name="clientSettings">ClientSettings to apply.</param>
        public void ApplySettings(ClientSettings clientSettings)
        {
            // A null argument falls back to defaults, for example when a Get response carries no
            // settings.
            if (clientSettings == null)
            {
                clientSettings = ClientSettings.GetDefaults();
            }

            ClientSettings = clientSettings;

            Logger.Log(LogLevels.Debug, Resources.LogMessageGeneralSettingsCopied);

            // Unsubscribing before the restart keeps scans from being forwarded while it runs and,
            // together with the matching subscription below, keeps exactly one subscription
            // however often this runs.
            _rs232Operations!.ScanReceived -= DataLogic_ScanReceived;
            _rs232Operations.StopScannersAndReceivers();

            Logger.Log(LogLevels.Debug, Resources.LogMessageSetRS232Configurations);

            LoginIsRequired = clientSettings.OperatorSettings.EnableAuthentication;
            // Scanners and receivers restart with the new configuration before the view models are
            // updated.
            _rs232Operations.StartScannersAndReceivers(clientSettings.Scanners, clientSettings.ScannerMessageConfiguration, clientSettings.Receivers);

            _rs232Operations.ScanReceived += DataLogic_ScanReceived;

            Logger.Log(LogLevels.Debug, Resources.LogMessageStartedCyclicRead);

            // Update also clears HasDefaultValues and requests the print processor and test mode
            // lists.
            Update(clientSettings);

            Logger.Log(LogLevels.Debug, Resources.LogMessageUpdated);

            // Applied settings count as current; callers such as import set the flag again
            // afterwards when needed.
            SettingsChanged = false;

            // Asks for the operator views again, which the save command closed before sending.
            OnRequestShowOperatorViews();

            Logger.Log(LogLevels.Debug, Resources.LogMessageShowOperatorViews);

            OnSettingsLoaded(this);

            Logger.Log(LogLevels.Debug, Resources.LogMessageSetGridLayoutFiltering);

            // Static flags on the controls, so the display setting reaches every grid header menu
            // and image layout at once.
            DORLELIO.Cliptest.ViewClient.GUI.Controls.GridViewHeaderMenu.IsFilteringAllowed = Display.IsFilteringAllowed;

            ImageLayoutSettingsViewModel.IsZoomingAllowed = Display.IsFilteringAllowed;
            Logger.Log(LogLevels.Debug, Resources.LogMessageSetGridLayoutZoom);
        }

        /// <summary>
        /// Is called when the CLIP-DS object receives data during cyclic read.
        /// Calls <see cref="OnScanReceived"/>.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Arguments of the event.</param>
        private void DataLogic_ScanReceived(object? sender, ScannerReceivedEventArgs args)
        {
            // Re-raises the event with this view model as sender, so listeners need not know the
            // RS232 layer.
            OnScanReceived(args);
        }

        #region Eventhandling

        /// <summary>
        /// Handler for Monitor.RequestSettingsSave; it saves without the follow-up Get.
        /// </summary>
        private void SaveChangesRequested(object? sender, EventArgs e)
        {
            SaveChanges();
        }

        #region CommonTools_ExceptionOccured
        /// <summary>
        /// Invoked when <see cref="Communication.ExceptionOccured"/> has been received. Resets the running request and logs the exception.
        /// </summary>
        /// <param name="sender">The object that invokes the event.</param>
        /// <param name="e">The argument of the event.</param>
        private void CommonTools_ExceptionOccured(object? sender, ExceptionOccuredEventArgs e)
        {
            // Runs synchronously on the UI thread, where bound properties and dialogs belong; if
            // the application has no dispatcher, the body does not run.
            System.Windows.Application.Current.Dispatcher?.Invoke(() =>
            {
                if (e.ProcessAction == ProcessActions.Get)
                {
                    // The returned task is discarded, so the flag is cleared without waiting for
                    // the dialog to close.
                    _ = CloseCurrentProgressDialog();
                    GetSettingsIsInProgress = false;

                    Logger.Log(LogLevels.Error, e.Exception.Message, e.Exception);
                    return;
                }

                // Exceptions for other process actions, such as the print processor or test mode
                // requests, are ignored here.
                if (e.ProcessAction == ProcessActions.Set)
                {
                    _ = CloseCurrentProgressDialog();
                    SetSettingsIsInProgress = false;
                    // A failed save shows the operator views again, since the save command closed
                    // them.
                    OnRequestShowOperatorViews();

                    Logger.Log(LogLevels.Error, e.Exception.Message, e.Exception);
                }
            });
        }
        #endregion

        #region Communication_ResponseReceived
        /// <summary>
        /// Invoked when <see cref="Communication.ResponseReceived"/> has been received. Passes the response to the handler of its process action.
        /// </summary>
        /// <param name="sender">The object that invokes the event.</param>
        /// <param name="e">The argument of the event.</param>
        private void CommonTools_ResponseReceived(object? sender, DataExchangeEventArgs e)
        {
            try
            {
                var action = e.DataContainer.ProcessAction;

                // Process actions other than these four are ignored.
                switch (action)
                {
                    case ProcessActions.Set:
                        OnResponseReceivedSet(e.DataContainer);
                        break;

                    case ProcessActions.Get:
                        OnResponseReceivedGet(e.DataContainer);
                        break;

                    case ProcessActions.GetAvailablePrintProcessors:
                        OnResponseReceivedPrintProcessors(e.DataContainer);
                        break;

                    case ProcessActions.GetAvailableTestModes:
                        OnResponseReceivedTestModes(e.DataContainer);
                        break;
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Fatal, exception);
            }
        }

        #region OnResponseReceivedSet
        /// <summary>
        /// Handles the settings loading after request to <see cref="Communication.SetSettings"/> and sets the setting if all data was available. 
        /// </summary>
        private async void OnResponseReceivedSet(DataContainer resultContainer)
        {
            try
            {
                // The inner catch logs failures; the outer finally closes the progress dialog and
                // clears SetSettingsIsInProgress on every path, including the early return for a
                // missing result.
                try
                {
                    var result = resultContainer.Result;
                    if (result == null)
                    {
                        Logger.Log(LogLevels.Debug, "Response without result received.");
                        return;
                    }

                    if (result.Code == ResultCode.Ok)
                    {
                        // Only the save command sets this flag; the settings are then reloaded
                        // from the service, and the Get response applies them.
                        if (_getSettingWasSuccessFul)
                        {
                            Communication.GetSettings(General.LocalSettings!.ClientID, ProcessActions.Get);
                        }

                        // Raised as soon as the Set succeeds; the follow-up Get has only been sent
                        // at this point, not answered.
                        OnSettingsSaved();
                        Logger.Log(LogLevels.Debug, Resources.LogMessageSetSettingsSuccessful);
                    }
                    else
                    {
                        // The Set failed, so the operator views closed by the save command are
                        // shown again and ApplySettings is not called.
                        OnRequestShowOperatorViews();
                        Logger.Log(LogLevels.Error, result.Message);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, e);
                }
            }
            finally
            {
                // Awaited before the flag is cleared, so DiscardChanges stays disabled until the
                // dialog has closed.
                await CloseCurrentProgressDialog();
                SetSettingsIsInProgress = false;
            }
        }
        #endregion

        #region OnResponseReceivedGet
        /// <summary>
        /// Handles the settings loading after request to <see cref="Communication.GetSettings"/> and applies the setting if all data was available. 
        /// </summary>
        private async void OnResponseReceivedGet(DataContainer resultContainer)
        {
            try
            {
                try
                {
                    var result = resultContainer.Result;

                    // An error with ErrorCode.ClientIdNotFound logs its own message; any other
                    // error code is formatted into the default message.
                    if (result.Code == ResultCode.Error)
                    {
                        string message = string.Format(Resources.ErrorMessageDefault, result.ErrorCode);

                        if (result.ErrorCode == ErrorCode.ClientIdNotFound) message = Resources.ErrorMessageClientIdNotFound;

                        Logger.Log(LogLevels.Error, message);
                        return;
                    }

                    var settings = Helper.Deserialize<SettingsMessage>(resultContainer.Data);
                    // ApplySettings restarts the hardware, refreshes all child view models and
                    // shows the operator views.
                    ApplySettings(settings.Settings);
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, e);
                }
            }
            finally
            {
                // Runs on every path, so the dialog opened by discard or the save command closes
                // even when the Get fails.
                await CloseCurrentProgressDialog();
                GetSettingsIsInProgress = false;
            }
        }
        #endregion

        #region OnResponseReceivedTest
        /// <summary>
        /// Handles the settings loading after request to <see cref="Communication.GetAvailableTestModes"/> and updates the TestModes. 
        /// </summary>
        private async void OnResponseReceivedTestModes(DataContainer resultContainer)
        {
            var result = resultContainer.Result;

            if (result == null)
            {
                Logger.Log(LogLevels.Debug, "Test modes response without result received.");
                return;
            }

            // A successful response replaces the test modes offered in Processing; a failure is
            // shown to the user instead.
            if (result.Code == ResultCode.Ok)
            {
                var response = Helper.Deserialize<TestModesMessage>(resultContainer.Data);
                
                Processing.UpdateAvailableTestModes(response.AvailableTestModes!);
            }
            else
            {
                // With the cancel button disabled, the dialog offers only confirmation.
                var dialog = new ConfirmDialogViewModel { Title = Resources.SettingsErrorTitle, Message = result.Message, CancelButtonEnabled = false };
                DialogManager.ShowDialog(dialog, MainWindow!);
            }
        }
        #endregion

        #region OnResponseReceivedTest
        /// <summary>
        /// Handles the settings loading after response to <see cref="Communication.GetAvailablePrintProcessors"/>. 
        /// </summary>
        private async void OnResponseReceivedPrintProcessors(DataContainer resultContainer)
        {
            var result = resultContainer.Result;

            if (result == null)
            {
                Logger.Log(LogLevels.Debug, "Response without result received.");
                return;
            }

            // Deserialized even when the result code is not Ok, so the list is refreshed either
            // way; a null message passes null to the update.
            var printProcessorsMessage = Helper.Deserialize<PrintProcessorsMessage>(resultContainer.Data);

            PrintingEvents.UpdateAvailablePrintProcessor(printProcessorsMessage?.AvailablePrintProcessors);

            // A failure is shown only while printing is enabled; with printing off, it passes
            // without a dialog.
            if (result.Code != ResultCode.Ok && PrintingEvents.IsEnabled)
            {
                var dialog = new ConfirmDialogViewModel { Title = Resources.SettingsErrorTitle, Message = result.Message, CancelButtonEnabled = false };
                DialogManager.ShowDialog(dialog, MainWindow!);
            }
        }
        #endregion

        #endregion
        #endregion
    }
    #endregion
}
