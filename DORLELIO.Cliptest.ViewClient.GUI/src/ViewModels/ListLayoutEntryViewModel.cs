/*
 * View model for one list layout that holds a collection of clip status view models, the
 * RadGridView showing them and that grid's saved layout. LoadSettings picks the compressed layout
 * text (the stored one, or the default when asked or when none is stored), unzips it and restores
 * it into GridView with the Telerik PersistenceManager. SaveSettings does the reverse and writes
 * the zipped layout back into ViewSettings.GridViewSettings. The constructor wires header menu
 * requests and settings-loaded notifications, and Dispose(true) detaches them. GridView has to be
 * assigned before either method runs.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using System.IO;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using Telerik.Windows.Persistence;
using Telerik.Windows.Persistence.Core;
using Telerik.Windows.Persistence.Services;
using DORLELIO.Cliptest.ViewClient.GUI.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ListLayoutEntryViewModel : PageViewModelBase
    {
        public ListLayoutEntryViewModel()
        {
            // Keeps IsFilteringAllowed in step with the display settings each time settings are
            // loaded; this handler is removed again in Dispose(true).
            SettingsViewModel.SettingsLoaded += OnSettingsLoaded;
            SubscribeHeaderMenu();
        }

        private void OnSettingsLoaded(object sender, SettingsSavedEventArgs e)
        {
            // Only stores the flag here; the grid itself picks it up the next time LoadSettings
            // runs.
            IsFilteringAllowed = e.Settings.Display.IsFilteringAllowed;
        }

        ObservableItemCollection<ClipStatusViewModel> _currentClips;
        public ObservableItemCollection<ClipStatusViewModel> CurrentClips
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _currentClips;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _currentClips) return;
                _currentClips = value;
                RaisePropertyChanged(nameof(CurrentClips));
            }
        }

        RadGridView _gridView;
        public RadGridView GridView
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _gridView;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _gridView) return;
                _gridView = value;
                RaisePropertyChanged(nameof(GridView));
            }
        }

        bool _isFilteringAllowed;
        public bool IsFilteringAllowed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isFilteringAllowed;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _isFilteringAllowed) return;
                _isFilteringAllowed = value;
                RaisePropertyChanged(nameof(IsFilteringAllowed));
            }
        }

        ListViewItemSetting _viewSettings;
        public ListViewItemSetting ViewSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _viewSettings;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compares references, so assigning a different but equal settings instance still
                // raises the change notification.
                if ((object)value == (object)_viewSettings) return;
                _viewSettings = value;
                RaisePropertyChanged(nameof(ViewSettings));
            }
        }

        Guid _layoutId;
        public Guid LayoutId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _layoutId;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == _layoutId) return;
                _layoutId = value;
                RaisePropertyChanged(nameof(LayoutId));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadSettings(bool useDefaults)
        {
            string gridViewSettings;
            // Falls back to the default layout when defaults are asked for or nothing usable is
            // stored, for example useDefaults false with ViewSettings null or GridViewSettings
            // empty.
            if (useDefaults || string.IsNullOrEmpty(ViewSettings?.GridViewSettings))
            {
                gridViewSettings = ClipTestViewClientViewModel.DefaultListViewSettings;
            }

            else
            {
                gridViewSettings = ViewSettings?.GridViewSettings;
            }

            // The unzipped layout text goes into an in-memory stream because
            // PersistenceManager.Load reads from a stream.
            MemoryStream m = new MemoryStream();
            try
            {
                using (m)
                {
                    using var sw = new StreamWriter(m);
                    sw.Write(Helper.Unzip(gridViewSettings));
                    // Flush pushes the writer's buffered text into the stream, and the Seek
                    // rewinds it; without both, Load would find nothing to read.
                    sw.Flush();
                    m.Seek(0, SeekOrigin.Begin);
                    var p = new PersistenceManager();
                    p.Load(GridView, m);
                }
            }
            catch (Exception e)
            {
                // A failed restore leaves the grid's current layout in place and only logs a
                // warning.
                Logger.Log(LogLevels.Warn, "Cannot load gridview settings! Use gridview default settings!", e);
            }
            // Assigned after the restore, so the grid ends up with the flag from the settings,
            // whatever layout was restored.
            GridView.IsFilteringAllowed = IsFilteringAllowed;
            try
            {
                // Only the column whose UniqueName matches ClipSimulationUniqueName is changed: it
                // is shown only in debug mode, and every other column keeps its restored
                // visibility.
                foreach (var column in GridView.Columns)
                {
                    if (column.UniqueName.Equals(ClipSimulationUniqueName))
                        column.IsVisible = LocalSettingsViewModel.DebugModeIsEnabled;
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveSettings(bool requestSave = true)
        {
            try
            {
                PersistenceManager p = new PersistenceManager();
                // PersistenceManager.Save returns a stream holding the grid's layout, which is
                // read to the end and zipped before being stored.
                using (var reader = new StreamReader(p.Save(GridView)))
                {
                    // ViewSettings must be set; if it is null the exception is caught below and
                    // logged as a warning.
                    ViewSettings.GridViewSettings = Helper.Zip(reader.ReadToEnd());
                }
                // SaveSettings only updates the in-memory settings object; writing them out is
                // left to whoever handles RequestSettingsSave.
                if (requestSave)
                {
                    OnRequestSettingsSave();
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, "Cannot save gridview settings!", e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoadDefaultsRequested(object sender, RadGridViewActionsEventArgs e)
        {
            // The header menu events are shared by all grids, so each view model ignores requests
            // raised for a grid other than its own.
            if (!e.GridView.Equals(GridView))
                return;
            // Requests for all views are not handled here; they are passed on as events to the
            // subscribers.
            if (e.DoForAllViews)
            {
                OnRequestSettingsLoadDefaultsAll();
            }
            else
            {
                LoadSettings(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDiscardChangesRequested(object sender, RadGridViewActionsEventArgs e)
        {
            if (!e.GridView.Equals(GridView))
                return;
            if (e.DoForAllViews)
            {
                OnRequestSettingsDiscardAll();
            }
            else
            {
                // Discarding means reloading the stored layout, which still falls back to the
                // default when none is stored.
                LoadSettings(false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSaveChangesRequested(object sender, RadGridViewActionsEventArgs e)
        {
            if (!e.GridView.Equals(GridView))
                return;
            if (e.DoForAllViews)
            {
                OnRequestSettingsSaveAll();
            }
            else
            {
                // Saves this grid's layout and also raises RequestSettingsSave.
                SaveSettings(true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeHeaderMenu()
        {
            // Subscribed once, from the constructor, and matched by UnsubscribeHeaderMenu during
            // Dispose(true).
            GridViewHeaderMenu.LoadDefaultsRequested += OnLoadDefaultsRequested;
            GridViewHeaderMenu.DiscardChangesRequested += OnDiscardChangesRequested;
            GridViewHeaderMenu.SaveChangesRequested += OnSaveChangesRequested;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeHeaderMenu()
        {
            GridViewHeaderMenu.LoadDefaultsRequested -= OnLoadDefaultsRequested;
            GridViewHeaderMenu.DiscardChangesRequested -= OnDiscardChangesRequested;
            GridViewHeaderMenu.SaveChangesRequested -= OnSaveChangesRequested;
        }

        /// <summary>
        /// Name matched against column UniqueName values in LoadSettings to find the column whose
        /// visibility follows debug mode.
        /// </summary>
        public static string ClipSimulationUniqueName => "ClipSimulation";

        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event EventHandler RequestSettingsSave;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRequestSettingsSave() => RequestSettingsSave?.Invoke(this, System.EventArgs.Empty);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event EventHandler RequestSettingsSaveAll;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRequestSettingsSaveAll() => RequestSettingsSaveAll?.Invoke(this, System.EventArgs.Empty);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event EventHandler RequestSettingsDiscardAll;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRequestSettingsDiscardAll() => RequestSettingsDiscardAll?.Invoke(this, System.EventArgs.Empty);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event EventHandler RequestSettingsLoadDefaultsAll;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRequestSettingsLoadDefaultsAll() => RequestSettingsLoadDefaultsAll?.Invoke(this, System.EventArgs.Empty);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated Dispose calls do nothing, so handlers are never
            // removed twice.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Removing the handlers stops this instance from reacting to header menu
                    // requests or settings loads after disposal.
                    UnsubscribeHeaderMenu();
                    SettingsViewModel.SettingsLoaded -= OnSettingsLoaded;
                }
                _disposed = true;
            }
        }
    }
}
