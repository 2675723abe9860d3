/*
 * Holds the monitor-layout settings for a WPF settings view: the screens, window configurations,
 * header and window types, and the current selections. Save walks AvailableMonitors, skips
 * scanner-window screens and turns each remaining screen into a WindowLayout inside a new
 * MonitorSettings. Update pushes a MonitorSettings into every screen, selects the first screen and
 * builds layout view models for result windows found in the settings. IdentifyMonitors opens one
 * numbered window centred on each screen. While any of those windows are tracked in
 * IdentificationWindows, the identify command stays disabled. Initialize builds an instance from
 * MonitorSettings.GetDefaults() and marks it as holding default values.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Base.ClientSettings;
    using Base.DataTypes.Enums;
    using Base.Events;
    using Base.GUI.MvvmLib.DataTypes;
    using Base.Misc;
    using Operators;
    using Properties;
    using ViewModelBaseCliptest = Base.GUI.ViewModels.ViewModelBase;
    using DORLELIO.Cliptest.ViewClient.GUI.Views;

    public partial class MonitorSettingsViewModel : ViewModelBaseCliptest
    {
        #region fields

        private ExtendedObservableCollection<OperatorWindowConfigurationViewModel> operatorWindowConfigurations;

        private OperatorWindowConfigurationViewModel selectedOperatorWindowConfiguration;

        private ExtendedObservableCollection<OperatorHeaderType> operatorHeaders;

        private ExtendedObservableCollection<OperatorWindowType> operatorWindowTypes;

        private bool hasDefaultValues;

        /// <summary>
        /// Null means no identification windows are open; IdentifyMonitorsCanExec and
        /// CloseIdentificationViewModel both rely on this.
        /// </summary>
        private List<MonitorIdentificationViewModel> identificationWindows = null;

        private ExtendedObservableCollection<ScreenViewModel> availableMonitors;

        /// <summary>
        /// Assigned through SelectedMonitor so that the new screen gets CheckLayoutVisibility
        /// called on it.
        /// </summary>
        private ScreenViewModel selectedMonitor;

        private OperatorWindowViewModelBase selectedOperatorWindow;

        #endregion

        #region properties

        public ExtendedObservableCollection<OperatorWindowConfigurationViewModel> OperatorWindowConfigurations
        {
            get => operatorWindowConfigurations;
            // Each setter here returns early on the same value (reference equality for the
            // collections), so the bound view is notified only on a real change.
            set
            {
                if (value == operatorWindowConfigurations)
                {
                    return;
                }
                operatorWindowConfigurations = value;
                RaisePropertyChanged(nameof(OperatorWindowConfigurations));
            }
        }

        public OperatorWindowConfigurationViewModel SelectedOperatorWindowConfiguration
        {
            get => selectedOperatorWindowConfiguration;
            set
            {
                if (value == selectedOperatorWindowConfiguration)
                {
                    return;
                }

                selectedOperatorWindowConfiguration = value;

                RaisePropertyChanged(nameof(SelectedOperatorWindowConfiguration));
            }
        }

        public ExtendedObservableCollection<OperatorHeaderType> OperatorHeaders
        {
            get => operatorHeaders;
            set
            {
                if (value == operatorHeaders)
                {
                    return;
                }

                operatorHeaders = value;

                RaisePropertyChanged(nameof(OperatorHeaders));
            }
        }

        public ExtendedObservableCollection<OperatorWindowType> OperatorWindowTypes
        {
            get => operatorWindowTypes;
            set
            {
                if (value == operatorWindowTypes)
                {
                    return;
                }
                operatorWindowTypes = value;
                RaisePropertyChanged(nameof(OperatorWindowTypes));
            }
        }

        /// <summary>
        /// Initialize sets this to true, and Update sets it back to false once real settings have
        /// been applied.
        /// </summary>
        public bool HasDefaultValues
        {
            get => hasDefaultValues;
            set
            {
                if (value == hasDefaultValues)
                {
                    return;
                }

                hasDefaultValues = value;
                RaisePropertyChanged(nameof(HasDefaultValues));
            }
        }

        public List<MonitorIdentificationViewModel> IdentificationWindows
        {
            get => identificationWindows;
            set
            {
                if (value == identificationWindows)
                {
                    return;
                }

                identificationWindows = value;

                RaisePropertyChanged(nameof(IdentificationWindows));
            }
        }

        public ExtendedObservableCollection<ScreenViewModel> AvailableMonitors
        {
            get => availableMonitors;
            set
            {
                if (value == availableMonitors)
                {
                    return;
                }

                availableMonitors = value;

                RaisePropertyChanged(nameof(AvailableMonitors));
            }
        }

        public ScreenViewModel SelectedMonitor
        {
            get => selectedMonitor;
            set
            {
                if (value == selectedMonitor)
                {
                    return;
                }

                selectedMonitor = value;
                // Runs after the field is assigned, so the newly selected screen refreshes its
                // layout visibility; a null selection skips the call.
                selectedMonitor?.CheckLayoutVisibility();

                RaisePropertyChanged(nameof(SelectedMonitor));
            }
        }

        public OperatorWindowViewModelBase SelectedOperatorWindow
        {
            get => selectedOperatorWindow;
            set
            {
                if (value == selectedOperatorWindow)
                {
                    return;
                }

                selectedOperatorWindow = value;

                RaisePropertyChanged(nameof(SelectedOperatorWindow));
            }
        }

        public IEnumerable<VerticalAlignment> VerticalAlignments { get; private set; }

        public IEnumerable<HorizontalAlignment> HorizontalAlignments { get; private set; }

        public ICommand ClearSelectedMonitorCommand { get; private set; }

        #endregion properties

        #region methods

        #region private methods

        /// <summary>
        /// Flags unsaved changes in SettingsViewModel only when the selected window is an
        /// OperatorWindowViewModel; any other selection, or none, leaves the flag untouched.
        /// </summary>
        private void Clear(object arg)
        {
            if (SelectedOperatorWindow is OperatorWindowViewModel)
            {
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// The clear command is always enabled.
        /// </summary>
        private bool ClearCanExec(object arg)
        {
            return true;
        }

        public ICommand IdentifyMonitorsCommand { get; private set; }

        /// <summary>
        /// Starts a new tracking list, then opens one identification window per screen in
        /// AvailableMonitors. Each screen's Number must be a valid index into
        /// System.Windows.Forms.Screen.AllScreens, or the lookup throws.
        /// </summary>
        private void IdentifyMonitors(object arg)
        {
            IdentificationWindows = new List<MonitorIdentificationViewModel>();

            foreach (ScreenViewModel scr in AvailableMonitors)
            {
                // Number is zero-based, so the screen with Number 0 is shown as 1.
                int monitorNumber = scr.Number + 1;
                int monitorX = System.Windows.Forms.Screen.AllScreens[scr.Number].WorkingArea.Left;

                MonitorIdentificationViewModel identificationViewModel = new MonitorIdentificationViewModel(monitorNumber);
                // Subscribed before the window is shown, so any close request reaches
                // CloseIdentificationViewModel, which unsubscribes it again.
                identificationViewModel.RequestClose += CloseIdentificationViewModel;

                IdentificationWindows.Add(identificationViewModel);

                MonitorIdentificationWindow identificationWindow = new MonitorIdentificationWindow(identificationViewModel);
                // Centres the window horizontally in the screen's working area. For example, Left
                // 1920, Width 1920 and a window width of 300 give 1920 + 960 − 150 = 2730. The
                // integer division drops half a pixel on odd widths.
                identificationWindow.Left = monitorX
                                            + (System.Windows.Forms.Screen.AllScreens[scr.Number].WorkingArea.Width / 2)
                                            - (identificationWindow.Width / 2);
                identificationWindow.Top = (System.Windows.Forms.Screen.AllScreens[scr.Number].WorkingArea.Height / 2)
                                           - (identificationWindow.Height / 2);

                identificationWindow.Show();
            }
        }

        /// <summary>
        /// Enabled only while no identification windows are tracked, so a second click cannot open
        /// a duplicate set.
        /// </summary>
        private bool IdentifyMonitorsCanExec(object arg)
        {
            return IdentificationWindows == null;
        }

        /// <summary>
        /// The sender must be a MonitorIdentificationViewModel, because this handler is only
        /// attached to those. The handler detaches itself before removing the entry, so a repeated
        /// request from the same instance cannot reach it.
        /// </summary>
        private void CloseIdentificationViewModel(object sender, EventArgs e)
        {
            MonitorIdentificationViewModel identificationViewModel = (MonitorIdentificationViewModel)sender;
            identificationViewModel.RequestClose -= CloseIdentificationViewModel;
            IdentificationWindows.Remove(identificationViewModel);

            // Once the last window is removed, the list is reset to null, which re-enables
            // IdentifyMonitorsCommand.
            if (IdentificationWindows.Count == 0)
            {
                IdentificationWindows = null;
                return;
            }

            // Passes the close request on to the first remaining window, so closing any single
            // identification window starts closing the others.
            MonitorIdentificationViewModel monitorIdentificationViewModel = IdentificationWindows.FirstOrDefault();

            monitorIdentificationViewModel?.RaiseRequestClose();
        }

        public event EventHandler RequestSettingsSave;

        /// <summary>
        /// The event is read once with a null-conditional call, so raising it with no subscribers
        /// does nothing.
        /// </summary>
        private void OnRequestSettingsSave()
        {
            RequestSettingsSave?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<ScannerReceivedEventArgs> ScanReceived;

        protected void OnScanReceived(ScannerReceivedEventArgs e)
        {
            ScanReceived?.Invoke(this, e);
        }

        /// <returns> returns MonitorSettings of what it saved</returns>
        public MonitorSettings Save()
        {
            MonitorSettings settings = new MonitorSettings();
            try
            {
                // Scanner-window screens are left out of the saved layouts. Every other screen
                // must have a ConfiguredLayout and a ConfiguredHeader; otherwise the resulting
                // exception lands in the catch below.
                foreach (ScreenViewModel monitor in AvailableMonitors.Where(m => m.WindowType !=
                    OperatorWindowType.ScannerWindow))
                {
                    settings.SelectedWindowLayouts.Add(new WindowLayout(
                        monitor.ConfiguredLayout.Id,
                        monitor.ConfiguredLayout.LayoutSettings,
                        monitor.Name,
                        monitor.WindowType,
                        monitor.ConfiguredHeader.Save(),
                        monitor.Number));
                }

                Logger.Log(LogLevels.Info, "Monitor Settings saved.");
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
            return settings;
        }

        /// <summary>
        /// Applies stored settings in order: clear the default flag, update every screen, select
        /// the first screen, then build layout view models for the stored result windows.
        /// </summary>
        public void Update(MonitorSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("MonitorSettings are NULL");
            }

            HasDefaultValues = false;

            foreach (ScreenViewModel monitor in AvailableMonitors)
            {
                monitor.Update(settings);
            }

            // Setting the property, not the field, triggers CheckLayoutVisibility on the chosen
            // screen. If AvailableMonitors is empty this is null, and the lookup below then throws
            // for any stored layout.
            SelectedMonitor = AvailableMonitors.FirstOrDefault();

            foreach (WindowLayout window in settings.SelectedWindowLayouts)
            {
                string windowName;

                // Stored layouts are matched only against the first screen's
                // PossibleMonitorLayouts by Id. Entries whose Id has no match are skipped without
                // any message.
                MonitorLayoutBase layout = SelectedMonitor.PossibleMonitorLayouts
                    .FirstOrDefault(layout => layout.Id.Equals(window.LayoutId));

                if (layout == null)
                {
                    continue;
                }

                OperatorWindowType windowType = window.WindowType;

                // Only result windows get a layout view model; every other window type is skipped.
                if (windowType != OperatorWindowType.ResultWindow)
                {
                    continue;
                }

                // The window name uses a one-based screen number; a stored ScreenNumber of 0 gives
                // the default name followed by " 1".
                windowName = Resources.DefaultMonitorName + " " + (window.ScreenNumber + 1);

                OperatorWindowViewModel viewModel = new OperatorWindowViewModel(windowName, window.ScreenNumber, null);

                // A fresh view model may already hold a layout. It is disposed and cleared before
                // the stored layout replaces it.
                if (viewModel.SelectedLayout != null)
                {
                    viewModel.SelectedLayout.Dispose();
                    viewModel.SelectedLayout = null;
                }

                // Chooses the layout view model from the layout's UIType. The `as` casts give null
                // when the layout or settings object is not of the matching type. An unknown
                // UIType leaves SelectedLayout null.
                switch (layout.UIType)
                {
                    case UserInterfaceTypes.ListInterface:
                        viewModel.SelectedLayout = new ListLayoutViewModel(layout as
                            ListMonitorLayout, window.LayoutSettings as ListLayoutSettings);
                        break;

                    case UserInterfaceTypes.MatrixInterface:
                        viewModel.SelectedLayout = new MatrixLayoutViewModel(layout as
                            MatrixMonitorLayout, window.LayoutSettings as MatrixLayoutSettings);
                        break;

                    case UserInterfaceTypes.ImageInterface:
                        viewModel.SelectedLayout = new ImageLayoutViewModel(layout as
                            ImageMonitorLayout, window.LayoutSettings as ImageLayoutSettings);
                        break;

                    case UserInterfaceTypes.BELTEZAInterface:
                        viewModel.SelectedLayout = new BELTEZALayoutViewModel(layout as
                            BELTEZAMonitorLayout, window.LayoutSettings as BELTEZALayoutSettings);
                        break;

                    case UserInterfaceTypes.ClipStateClipTestInterface:
                        viewModel.SelectedLayout = new ClipStateGridViewModel(layout as
                            ClipStateMonitorLayout, window.LayoutSettings as ClipStateLayoutSettings);
                        break;

                    case UserInterfaceTypes.ClipStateEmptyTestInterface:
                        viewModel.SelectedLayout = new ClipStateEmptyTestGridViewModel(layout as
                            ClipStateEmptyTestMonitorLayout, window.LayoutSettings as ClipStateEmptyTestLayoutSettings);
                        break;

                    default:

                        break;
                }
            }

            Logger.Log(LogLevels.Info, "Options UI Settings loaded.");
        }

        #endregion //private methods

        /// <summary>
        /// The default values.
        /// </summary>
        public static MonitorSettingsViewModel Initialize()
        {
            // The object initializer runs after the constructor, so HasDefaultValues is true even
            // if the constructor changed it.
            MonitorSettingsViewModel monitorSettingsViewModel = new
                MonitorSettingsViewModel(MonitorSettings.GetDefaults())
            {
                HasDefaultValues = true
            };

            return monitorSettingsViewModel;
        }

        #endregion methods
    }
}
