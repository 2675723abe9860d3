/*
 * Builds one view model and one WPF window for each monitor whose configured window type is not
 * None, keeps them in OperatorWindows, and passes work between the rest of the client and those
 * windows. ShowOperatorWindows closes the current windows and builds new ones on the UI
 * dispatcher, choosing each layout view model by the monitor's configured UI type and wiring event
 * handlers before opening each window. It then sends a sync request. Scan data reaches the windows
 * through UpdateNextScan and CustomScanReceivedHandler. When no window exists yet, the container
 * is held and replayed into each window created later. Scan and settings-save events from the
 * windows are re-raised as this class's own events, and Dispose closes and disposes every window.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;

namespace DORLELIO.Cliptest.ViewClient.GUI
{
    /// <summary>
    /// Handling the creation and display of the operator windows.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public partial class OperatorWindowManager : IDisposable
    {
        /// <summary>
        /// Set once cleanup has run, so a second Dispose call does nothing.
        /// </summary>
        protected bool _disposed = false;

        /// <summary>
        /// Holds the last container passed to UpdateNextScan or CustomScanReceivedHandler while
        /// OperatorWindows was empty. ShowOperatorWindows replays it into every window it creates,
        /// always through UpdateNextScan. Only those two methods assign it.
        /// </summary>
        private DataContainer _manualSerialCCtrayHolder;

        #region Event Decleartions

        /// <summary>
        /// Occurs when [scan received].
        /// </summary>
        public event EventHandler<ScannerReceivedEventArgs> ScanReceived;
        /// <summary>
        /// Called when [scan received].
        /// </summary>
        /// <param name="e">The <see cref="ScannerReceivedEventArgs"/> instance containing the event data.</param>
        protected void OnScanReceived(ScannerReceivedEventArgs e)
        {
            // With no subscribers the null-conditional call makes raising the event a no-op.
            ScanReceived?.Invoke(this, e);
        }
        /// <summary>
        /// Occurs when [settings saved].
        /// </summary>
        public event EventHandler<EventArgs> SettingsSaved;
        /// <summary>
        /// Called when [settings saved].
        /// </summary>
        protected void OnSettingsSaved()
        {
            SettingsSaved?.Invoke(this, EventArgs.Empty);
        }

        #endregion Event Decleartions


        #region Properties


        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>
        /// The settings.
        /// </value>
        public SettingsViewModel Settings { get; set; }

        /// <summary>
        /// Gets or sets the operator windows.
        /// </summary>
        /// <value>
        /// The operator windows.
        /// </value>
        public List<OperatorWindowViewModelBase> OperatorWindows { get; set; } = new List<OperatorWindowViewModelBase>();


        /// <summary>
        /// Gets the windows.
        /// </summary>
        /// <value>
        /// The windows.
        /// </value>
        public IEnumerable<Window> Windows
        {
            get
            {
                // Deferred projection, so each enumeration reflects the current list; view models
                // without a window yield null entries.
                return OperatorWindows.Select(ow => ow.Window);
            }
        }

        #endregion Properties

        #region Methods



        /// <summary>
        /// Closes the operator windows.
        /// </summary>
        public void CloseOperatorWindows()
        {
            try
            {
                // Iterating a copy keeps the loop valid even if a close request changes
                // OperatorWindows.
                foreach (var ow in OperatorWindows.ToList())
                {
                    ow?.RaiseRequestClose();
                }
                // Reached only if every close request returned normally; an exception skips the
                // Clear, is logged, and leaves the entries in the list.
                OperatorWindows.Clear();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Shows the error.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="content">The content.</param>
        public void ShowError(string header, string content)
        {
            // Invoke runs the loop synchronously on the UI thread, so the caller waits until every
            // window has been told; with a null Dispatcher nothing is shown.
            Application.Current.Dispatcher?.Invoke(() =>
            {
                foreach (var opW in OperatorWindows)
                {
                    opW?.ShowError(header, content);
                }
            });
        }

        /// <summary>
        /// Updates the next scan.
        /// </summary>
        /// <param name="container">The container.</param>
        public void UpdateNextScan(DataContainer container)
        {
            try
            {
                // With no windows yet, the scan is kept for windows built later instead of being
                // dropped.
                if (!OperatorWindows.Any())
                {
                    _manualSerialCCtrayHolder = container;
                }
                else
                {
                    foreach (var ow in OperatorWindows)
                    {
                        ow?.UpdateNextScan(container);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
        /// <summary>
        /// Custom scan received handler for SQL only stuff for operator screen.
        /// </summary>
        /// <param name="container">The container.</param>
        public void CustomScanReceivedHandler(DataContainer container) 
        {
            try
            {
                if (!OperatorWindows.Any())
                {
                    // Shares the held field with UpdateNextScan, so a container stored here is
                    // later delivered to new windows through UpdateNextScan, not through
                    // CustomScanReceivedHandler.
                    _manualSerialCCtrayHolder = container;
                }
                else
                {
                    foreach (var ow in OperatorWindows)
                    {
                        ow?.CustomScanReceivedHandler(container);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }
        /// <summary>
        /// Shows the operator windows.
        /// </summary>
        /// <param name="cliptest">The cliptest.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="isAdminLoggedIn">if set to <c>true</c> an administrator is logged in.</param>
        public void ShowOperatorWindows(CliptestViewModel cliptest, SettingsViewModel settings, bool isAdminLoggedIn)
        {
            // Assigned before the dispatcher call because the new view models and
            // Ow_RequestSettingsSave both use this property.
            Settings = settings;

            Application.Current.Dispatcher?.Invoke(() =>
            {
                try
                {
                    // Empties OperatorWindows, so every call rebuilds the whole set from the
                    // current monitor settings.
                    CloseOperatorWindows();

                    //Iterate though all monitors which are configured to be used
                    foreach (var monitor in settings.Monitor.AvailableMonitors.Where(m => m.WindowType != OperatorWindowType.None))
                    {
                        MonitorLayoutBase currentLayout = null;
                        var uiTemplate = monitor.ConfiguredLayout.UIType;
                        OperatorWindowViewModelBase curOW = null;
                        var windowType = monitor.WindowType;

                        switch (windowType)
                        {
                            case OperatorWindowType.Operator:
                                //Setting up operator windows
                                currentLayout = monitor.PossibleMonitorLayouts.FirstOrDefault(lay => lay.Id.Equals(monitor.ConfiguredLayout.Id));
                                // A monitor whose configured layout Id matches none of its
                                // possible layouts gets no window at all.
                                var isNoMonitorAvailable = currentLayout == null;
                                if (isNoMonitorAvailable)
                                {
                                    continue;
                                }
                                ILayoutViewModel newMonitorLayout;
                                // Each `as` cast yields null when the layout or settings object is
                                // of another type, and that null is passed on to the constructor.
                                switch (uiTemplate)
                                {
                                    case UserInterfaceTypes.ListInterface:
                                        newMonitorLayout = new ListLayoutViewModel(currentLayout as ListMonitorLayout, monitor.ConfiguredLayout.LayoutSettings as ListLayoutSettings);
                                        break;
                                    case UserInterfaceTypes.BELTEZAInterface:
                                        newMonitorLayout = new BELTEZALayoutViewModel(currentLayout as BELTEZAMonitorLayout, monitor.ConfiguredLayout.LayoutSettings as BELTEZALayoutSettings);
                                        break;
                                    case UserInterfaceTypes.ClipStateClipTestInterface:
                                        newMonitorLayout = new ClipStateGridViewModel(currentLayout as ClipStateMonitorLayout, monitor.ConfiguredLayout.LayoutSettings as ClipStateLayoutSettings);
                                        break;
                                    case UserInterfaceTypes.ClipStateEmptyTestInterface:
                                        newMonitorLayout = new ClipStateEmptyTestGridViewModel(currentLayout as ClipStateEmptyTestMonitorLayout, monitor.ConfiguredLayout.LayoutSettings as ClipStateEmptyTestLayoutSettings);
                                        break;
                                    case UserInterfaceTypes.MatrixInterface:
                                        newMonitorLayout = new MatrixLayoutViewModel(currentLayout as MatrixMonitorLayout, monitor.ConfiguredLayout.LayoutSettings as MatrixLayoutSettings);
                                        break;
                                    case UserInterfaceTypes.ImageInterface:
                                        newMonitorLayout = new ImageLayoutViewModel(currentLayout as ImageMonitorLayout, monitor.ConfiguredLayout.LayoutSettings as ImageLayoutSettings);
                                        break;
                                    // These UI types give a null layout, but an operator window is
                                    // still created for the monitor.
                                    case UserInterfaceTypes.Default:
                                    case UserInterfaceTypes.Cliptest:
                                    case UserInterfaceTypes.BELTEZADowntime:
                                    default:
                                        newMonitorLayout = null;
                                        break;
                                }

                                //Setting up operator windows
                                curOW = new OperatorWindowViewModel($"{Resources.DefaultMonitorName}{monitor.Number + 1}", monitor.Number, cliptest, newMonitorLayout, Settings);
                                break;
                            case OperatorWindowType.Dashboard:
                                //Setting up dashboard windows
                                curOW = new DashboardOperatorWindowViewModel($"{Resources.DefaultMonitorName}{monitor.Number + 1}", monitor.Number, monitor.ConfiguredLayout.LayoutSettings as DashboardLayoutSettings, Settings);
                                break;
                        }
                        // Replays a container that arrived before any window existed.
                        if (_manualSerialCCtrayHolder != null)
                        {
                            curOW.UpdateNextScan(_manualSerialCCtrayHolder);
                        }
                        OperatorWindows.Add(curOW);
                    }

                    //Show all operator windows
                    foreach (var ow in OperatorWindows.ToList())
                    {
                        //skip already opened windows (eg. by set next scan)
                        if (ow.IsOpened)
                        {
                            // A window that is already open is only maximized; it is not re-wired
                            // or reopened, so its handlers are not attached twice.
                            var window = ow.Window;
                            if (window != null)
                            {
                                window.WindowState = WindowState.Maximized;
                            }
                            continue;
                        }

                        // CurrentTest is set before opening because Ow_Opening reads it to resume
                        // clip notifications.
                        ow.CurrentTest = cliptest;
                        ow.Update(cliptest);
                        // These handlers stay attached until Ow_Closing removes them; Ow_Opening
                        // also removes itself after its first successful run.
                        ow.Closing += Ow_Closing;
                        ow.Opening += Ow_Opening;
                        ow.ScanReceived += Ow_ScanReceived;

                        ow.RequestSettingsSave += Ow_RequestSettingsSave;

                        // Only list layouts get this flag, and filtering is allowed when either
                        // the display setting permits it or an administrator is logged in.
                        if (ow is OperatorWindowViewModel kk && kk.SelectedLayout is ListLayoutViewModel dw)
                        {
                            foreach (var entry in dw.ViewEntries)
                            {
                                entry.IsFilteringAllowed = settings.Display.IsFilteringAllowed || isAdminLoggedIn;
                            }
                        }

                        Window currentWindow = null;
                        switch (ow.WindowType)
                        {
                            case OperatorWindowType.Dashboard:
                                // The window is placed at the view model's coordinates and kept
                                // above other windows.
                                currentWindow = new DashboardOperatorWindow(ow) { Left = ow.Left, Top = ow.Top, Topmost = true };
                                break;
                            case OperatorWindowType.Operator:
                                currentWindow = new OperatorWindow(ow) { Left = ow.Left, Top = ow.Top, Topmost = true };
                                break;
                            case OperatorWindowType.None:
                            default:
                                break;
                        }
                        // For any other window type the view model is left with a null window
                        // before Open is called.
                        ow.Window = currentWindow;
                        ow.Open();

                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex);
                }
            });

            // Sent after Invoke returns, so after all windows are built; it is also sent when
            // setup failed, because that exception is caught and logged inside the dispatcher
            // call.
            Communication.SendData(new DataContainer(ProcessActions.SyncRequest, new SyncMessage().Serialize()));
        }


        private void Ow_RequestSettingsSave(object sender, LayoutSettingsEventArgs e)
        {
            // Changes are saved first, so SettingsSaved subscribers see the saved state.
            Settings.SaveChanges(e);
            OnSettingsSaved();
        }

        private void Ow_ScanReceived(object sender, ScannerReceivedEventArgs e)
        {
            OnScanReceived(e);
        }

        private void Ow_Opening(object sender, EventArgs e)
        {
            // Dashboard view models cast to null here, so nothing happens for them and the handler
            // stays attached until closing.
            var ow = sender as OperatorWindowViewModel;

            // The handler unsubscribes only after it has resumed notifications, so clips resume
            // once per window; if CurrentTest is null it waits for a later Opening.
            if (ow?.CurrentTest != null)
            {
                ow?.CurrentTest.Clips?.ResumeNotifications();
                ow.Opening -= Ow_Opening;
            }
        }

        private void Ow_Closing(object sender, EventArgs e)
        {
            // Removing all four handlers stops a closed view model from raising events into this
            // manager.
            if (sender is OperatorWindowViewModelBase ow)
            {
                ow.Closing -= Ow_Closing;
                ow.Opening -= Ow_Opening;
                ow.RequestSettingsSave -= Ow_RequestSettingsSave;
                ow.ScanReceived -= Ow_ScanReceived;
            }
        }
        #region IDisposable Support
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls safe; the flag is set even when disposing is false.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Unlike CloseOperatorWindows, this also disposes each view model after asking
                    // it to close.
                    foreach (var ow in OperatorWindows.ToList())
                    {
                        if (ow != null)
                        {
                            ow.RaiseRequestClose();
                            ow.Dispose();
                        }
                    }

                    OperatorWindows.Clear();
                }

                _disposed = true;
            }
        }
        /// <summary>
        /// Releases all allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose has already run, so the garbage collector does not need to call a finalizer
            // for this object.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support


        #endregion Methods

    }
}
