/*
 * Binds a Telerik RadGridView on a dashboard to the clips of the current test and stores the
 * grid's layout as a zipped string. LoadSettings writes either the start view settings or the
 * start layout into a memory stream, and a PersistenceManager applies that stream to GridView. If
 * that fails, LoadSettings retries with the start layout. SaveSettings serializes the grid back
 * into a zipped string for Save. Header-menu requests to load defaults or discard changes call
 * LoadSettings, and Dispose unsubscribes those handlers and the SettingsLoaded handler.
 * LoadSettings and SaveSettings act on GridView, so it has to be set before they run.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Library.WPF.Localization;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Telerik.Windows.Persistence;
using Helper = DORLELIO.Cliptest.Base.Misc.Helper;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ListLayoutDockViewModel :
        Operators.DashboardControls.DashboardViewModelBase
    {
        /// <summary>
        /// Clips of the active test: set when a test starts, and set when a test finishes only if
        /// it is still null or empty.
        /// </summary>
        private ObservableItemCollection<ClipStatusViewModel> _currentClips;

        private RadGridView _gridView;
        private bool _isFilteringAllowed;
        /// <summary>
        /// Zipped layout used for "load defaults", as the fallback when a load fails, and as the
        /// result when saving fails.
        /// </summary>
        private string _startViewLayout;
        /// <summary>
        /// Zipped layout that is reapplied when changes are discarded.
        /// </summary>
        private string _startViewSettings;

        #region properties

        public ObservableItemCollection<ClipStatusViewModel> CurrentClips
        {
            get => _currentClips;
            set
            {
                // Reference comparison, so PropertyChanged is raised only when a different
                // collection instance is assigned.
                if (value == _currentClips)
                    return;
                _currentClips = value;
                RaisePropertyChanged(nameof(CurrentClips));
            }
        }

        public RadGridView GridView
        {
            get => _gridView;
            set
            {
                if (value == _gridView)
                    return;
                _gridView = value;
                RaisePropertyChanged(nameof(GridView));
            }
        }

        /// <summary>
        /// Applied to GridView.IsFilteringAllowed only at the end of LoadSettings, so a change here
        /// reaches the grid on the next load.
        /// </summary>
        public bool IsFilteringAllowed
        {
            get => _isFilteringAllowed;
            set
            {
                if (value == _isFilteringAllowed)
                    return;
                _isFilteringAllowed = value;
                RaisePropertyChanged(nameof(IsFilteringAllowed));
            }
        }

        #endregion

        #region Event handlers

        public override void TestStarted(object sender, TestChangedEventArgs e)
        {
            // Invoke runs the assignment on the application's dispatcher thread and blocks until
            // it is done, so the bound property changes on the thread that owns the view.
            Application.Current.Dispatcher.Invoke(() => CurrentClips = e.Test.Clips);
        }

        public override void TestChanged(object sender, TestChangedEventArgs e)
        {
        }

        public override void TestFinished(object sender, TestChangedEventArgs e)
        {
            // Keeps a list that already has clips; only a null or empty list is replaced by the
            // finished test's clips.
            if (CurrentClips != null && CurrentClips.Any())
                return;
            CurrentClips = e.Test.Clips;
        }

        #endregion

        #region methods

        /// <summary>
        /// Each subscription here has a matching removal in RemoveEventHandlers, which Dispose
        /// calls.
        /// </summary>
        private void InitEventHandlers()
        {
            GridViewHeaderMenu.SaveChangesRequested  += OnSaveChangesRequested;
            GridViewHeaderMenu.DiscardChangesRequested  += OnDiscardChangesRequested;
            GridViewHeaderMenu.LoadDefaultsRequested  += OnLoadDefaultsRequested;
        }

        private void RemoveEventHandlers()
        {
            GridViewHeaderMenu.LoadDefaultsRequested  -= OnLoadDefaultsRequested;
            GridViewHeaderMenu.SaveChangesRequested  -= OnSaveChangesRequested;
            GridViewHeaderMenu.DiscardChangesRequested  -= OnDiscardChangesRequested;
        }

        public void LoadSettings(bool useDefaults)
        {
            try
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    try
                    {
                        var writer = new StreamWriter(memStream);
                        // True picks the start layout (defaults); false picks the start view
                        // settings (discard changes).
                        string settings = useDefaults ?
                            Helper.Unzip(_startViewLayout) :
                            Helper.Unzip(_startViewSettings);
                        writer.Write(settings);
                        writer.Flush();
                        // Writing leaves the position at the end of the stream, so it is rewound
                        // for PersistenceManager to read the text from the start.
                        memStream.Seek(0, SeekOrigin.Begin);
                        PersistenceManager persistenceManager = new();
                        persistenceManager.Load(GridView, memStream);
                    }
                    catch (Exception tx)
                    {
                        // Any failure in unzipping, writing or applying the chosen settings falls
                        // through to a second attempt with the start layout.
                        Logger.Log(LogLevels.Error, $"New layout not applicable. Fallback to default", tx);
                        try
                        {
                            // The stream is reused here and is cleared first, so only the default
                            // layout is read back.
                            memStream.SetLength(0);
                            var writer = new StreamWriter(memStream);
                            writer.Write(Helper.Unzip(_startViewLayout));
                            writer.Flush();
                            memStream.Seek(0, SeekOrigin.Begin);
                            var persistenceManager = new PersistenceManager();
                            persistenceManager.Load(GridView, memStream);
                        }
                        catch (Exception ex)
                        {
                            // If the fallback also fails, the exception is logged and the grid
                            // keeps whatever state it had.
                            Logger.Log(LogLevels.Error, $"Default layout not applicable. Disabling Persistence.", ex);
                        }
                    }
                }

                try
                {
                    // Only the column whose UniqueName equals ClipSimulationUniqueName is changed:
                    // it is shown only in debug mode. Every other column keeps the visibility it
                    // got from the loaded layout.
                    foreach (var column in GridView.Columns)
                    {
                        bool isHidden = false;
                        if (column.UniqueName.Equals(ListLayoutEntryViewModel.ClipSimulationUniqueName))
                        {
                            isHidden = true;
                        }

                        if (!isHidden)
                        {
                            continue;
                        }

                        column.IsVisible = LocalSettingsViewModel.DebugModeIsEnabled;
                    }
                }
                catch (Exception x)
                {
                    // A failure in the column pass is logged and the filtering flag is still
                    // applied below.
                    Logger.Log(LogLevels.Fatal, x);
                }
                GridView.IsFilteringAllowed = IsFilteringAllowed;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        /// <summary>
        /// Reads the stream returned by PersistenceManager.Save to the end and zips the text. On
        /// any exception it returns the start layout instead.
        /// </summary>
        private string SaveSettings()
        {
            try
            {
                PersistenceManager persistenceManager = new();
                using (var stream =
                       new StreamReader(persistenceManager.Save(GridView)))
                {
                    return Helper.Zip(stream.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"Unable saving grid settings.", ex);
            }

            return _startViewLayout;
        }

        #endregion

        #region IDashboardControl

        /// <summary>
        /// Packs the control's Id, Type and the zipped grid layout into the settings object.
        /// </summary>
        public override DashboardControlSettingsBase Save()
        {
            var settings = new ListLayoutControlSettings()
                           {
                               Id = this.Id,
                               ControlType = this.Type,
                               GridViewSettings = SaveSettings()
                           };
            return settings;
        }

        #endregion

        

        #region Event subscriptions

        private void OnLoadDefaultsRequested(object sender, RadGridViewActionsEventArgs o)
        {
            LoadSettings(useDefaults: true);
        }

        private void OnSaveChangesRequested(object sender, RadGridViewActionsEventArgs o)
        {
        }

        private void OnDiscardChangesRequested(object sender, RadGridViewActionsEventArgs o)
        {
            LoadSettings(useDefaults: false);
        }

        private void OnSettingsLoaded(object sender, SettingsSavedEventArgs e)
        {
            // Only stores the display filtering flag; it reaches the grid on the next
            // LoadSettings.
            IsFilteringAllowed = (bool)e.Settings.Display.IsFilteringAllowed;
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            // _disposed is set after this block, so a second Dispose call does not remove the
            // handlers again.
            if (!_disposed)
            {
                if (disposing)
                {
                    RemoveEventHandlers();
                    SettingsViewModel.SettingsLoaded -= OnSettingsLoaded;
                }
            }

            _disposed = true;
        }

        #endregion
    }
}
