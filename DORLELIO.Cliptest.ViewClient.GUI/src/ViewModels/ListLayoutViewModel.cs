/*
 * Shows a list layout as one entry view model per monitor column and coordinates settings across
 * those entries. AddViewEntries builds the entries from the column IDs and any matching stored
 * column settings, and routes each entry's requests back to this class. A save-all,
 * load-defaults-all or discard-all request from any entry is passed on to every entry. A single
 * save request gathers every entry's settings into one ListLayoutSettings and raises it through
 * OnRequestSettingsSave. Create gives the test's clips to the entries, so the entries must exist
 * before Create runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.Events;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ListLayoutViewModel : LayoutViewModelBase
    {
        /// <summary>
        /// Id placed on the settings built when a single entry requests a save.
        /// </summary>
        Guid _layoutId;
        ExtendedObservableCollection<ListLayoutEntryViewModel> _viewEntries;
        bool _isFilteringAllowed;


        public ExtendedObservableCollection<ListLayoutEntryViewModel> ViewEntries
        {
            get => _viewEntries; 
            set
            {
                if (value != _viewEntries)
                {
                    _viewEntries = value;
                    RaisePropertyChanged(nameof(ViewEntries));
                }
            }
        }

        public bool IsFilteringAllowed
        {
            get => _isFilteringAllowed; 
            set
            {
                if (value != _isFilteringAllowed)
                {
                    _isFilteringAllowed = value;
                    RaisePropertyChanged(nameof(IsFilteringAllowed));
                }
            }
        }


        void AddViewEntries(ListMonitorLayout monitorLayout, ListLayoutSettings layoutSettings)
        {
            // Entries follow the order of monitorLayout.Columns. A column with no matching stored
            // settings gets null for its settings, because FirstOrDefault finds nothing.
            foreach (Guid itemId in monitorLayout.Columns)
            {
                // Search the corresponding list item.
                var layout = new ListLayoutEntryViewModel(itemId, layoutSettings.Columns.FirstOrDefault(col => col.Id.Equals(itemId)));
                layout.RequestSettingsDiscardAll += OnEntryRequestSettingsDiscardAll;
                layout.RequestSettingsLoadDefaultsAll += OnEntryRequestSettingsLoadDefaultsAll;
                layout.RequestSettingsSaveAll += OnEntryRequestSettingsSaveAll;
                layout.RequestSettingsSave += OnEntryRequestSettingsSave;

                ViewEntries.Add(layout);
            }
        }

        void OnEntryRequestSettingsSave(object sender, EventArgs e)
        {
            ListLayoutSettings layoutSettings = new ListLayoutSettings()
            {
                Id = _layoutId
            };

            foreach (ListLayoutEntryViewModel layout in ViewEntries)
            {
                // Columns are added in ViewEntries order, so the saved list has the same order as
                // the entries.
                layoutSettings.Columns.Add(layout.ViewSettings);
            }

            OnRequestSettingsSave(new LayoutSettingsEventArgs(layoutSettings));
        }

        void OnSettingsLoaded(object sender, SettingsSavedEventArgs e)
        {
            //Update IsFilteringAllowed after changes have been made
            IsFilteringAllowed = e.Settings.Display.IsFilteringAllowed;
        }


        public override void Create(CliptestViewModel currentTest)
        {
            base.Create(currentTest);

            // Entries added after this call do not receive the clips.
            foreach (ListLayoutEntryViewModel layout in ViewEntries)
            {
                layout.CurrentClips = currentTest.Clips;
            }
        }

        /// <summary>
        /// Collects the same columns as a single save, but the Id of the returned settings is not
        /// set here.
        /// </summary>
        public override LayoutSettingsBase SaveSettings()
        {
            var listSettings = new ListLayoutSettings();
            foreach (ListLayoutEntryViewModel layout in ViewEntries)
            {
                listSettings.Columns.Add(layout.ViewSettings);
                
            }

            return listSettings;
        }

        public override void InitializeDefaultSettings()
        {
            foreach (ListLayoutEntryViewModel layout in ViewEntries)
            {
                // Entries whose ViewSettings is null are skipped. Setting GridViewSettings to an
                // empty string is how the default grid settings are restored.
                if (layout.ViewSettings != null)
                {
                    //Load default for gridview settings
                    layout.ViewSettings.GridViewSettings = string.Empty;
                }
            }
        }

        void OnEntryRequestSettingsSaveAll(object sender, EventArgs e)
        {
            ListLayoutEntryViewModel first;

            // Every entry saves with false, then the first entry saves again with true. For
            // example, three entries give four calls and the first entry is saved twice. With no
            // entries, nothing happens.
            foreach (ListLayoutEntryViewModel layout in ViewEntries)
            {
                layout.SaveSettings(false);
            }

            first = ViewEntries.FirstOrDefault();
            if (first != null)
            {
                first.SaveSettings(true);
            }
        }

        void OnEntryRequestSettingsLoadDefaultsAll(object sender, EventArgs e)
        {
            foreach (ListLayoutEntryViewModel layout in ViewEntries)
            {
                // Passing true here instead of false is the only difference from the discard-all
                // handler.
                layout.LoadSettings(true);
            }
        }

        void OnEntryRequestSettingsDiscardAll(object sender, EventArgs e)
        {
            foreach (ListLayoutEntryViewModel layout in ViewEntries)
            {
                layout.LoadSettings(false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Taking the first item on each pass avoids changing the collection while
                    // enumerating it. Handlers are detached before Dispose, so events from a
                    // disposed entry no longer reach this layout.
                    while (ViewEntries.Any())
                    {
                        ListLayoutEntryViewModel first = ViewEntries.First();
                        ViewEntries.Remove(first);
                        first.RequestSettingsDiscardAll -= OnEntryRequestSettingsDiscardAll;
                        first.RequestSettingsLoadDefaultsAll -= OnEntryRequestSettingsLoadDefaultsAll;
                        first.RequestSettingsSaveAll -= OnEntryRequestSettingsSaveAll;
                        first.RequestSettingsSave -= OnEntryRequestSettingsSave;
                        first.Dispose();
                    }

                    // Detaches the handler that keeps IsFilteringAllowed in step with the loaded
                    // settings.
                    SettingsViewModel.SettingsLoaded -= OnSettingsLoaded;
                }

                _disposed = true;
            }
        }
    }
}
