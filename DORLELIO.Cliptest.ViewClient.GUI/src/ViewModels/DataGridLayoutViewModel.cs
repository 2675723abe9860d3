/*
 * Holds the grid entries of one layout and hands them the current test's clips. Create runs the
 * base setup first and then points every entry's CurrentClips at the test's Clips collection.
 * IsFilteringAllowed follows the display settings through OnDisplaySettingsChanged. Dispose
 * empties and disposes the entries before detaching that handler from
 * SettingsViewModel.SettingsLoaded.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using System.Collections.Generic;
using System.Linq;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class DataGridLayoutViewModel : LayoutViewModelBase
    {
        #region Data Members

        private ExtendedObservableCollection<DataGridLayoutEntryViewModel> _viewEntries;

        #endregion; // Data Members

        #region Properties

        public ExtendedObservableCollection<DataGridLayoutEntryViewModel> ViewEntries
        {
            get { return _viewEntries; }
            set
            {
                // Uses reference comparison, so a new collection instance raises a notification
                // even if its contents match.
                if (!ReferenceEquals(value, _viewEntries))
                {
                    _viewEntries = value;
                    RaisePropertyChanged(nameof(ViewEntries));
                }
            }
        }

        private bool _isFilteringAllowed;
        public bool IsFilteringAllowed
        {
            get { return _isFilteringAllowed; }
            set
            {
                if (value != _isFilteringAllowed)
                {
                    _isFilteringAllowed = value;
                    RaisePropertyChanged(nameof(IsFilteringAllowed));
                }
            }
        }

        #endregion; // Properties

        #region Methods

        private void OnDisplaySettingsChanged(object sender, SettingsSavedEventArgs e)
        {
            // Copies the flag from the display section of the settings carried by the event.
            IsFilteringAllowed = e.Settings.Display.IsFilteringAllowed;
        }

        public override void Create(CliptestViewModel currentTest)
        {
            base.Create(currentTest);

            // ViewEntries must already be filled and non-null here, because entries added later do
            // not receive the clips.
            foreach (DataGridLayoutEntryViewModel view in ViewEntries)
            {
                view.CurrentClips = currentTest.Clips;
            }
        }

        public override LayoutSettingsBase SaveSettings()
        {
            // Returns a fresh ListLayoutSettings, and nothing from the entries or from
            // IsFilteringAllowed is written into it.
            ListLayoutSettings listSettings = new ListLayoutSettings();

            return listSettings;
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {

                    while (_viewEntries.Any())
                    {
                        // Each entry is removed from the collection before it is disposed, so the
                        // collection never holds a disposed entry.
                        DataGridLayoutEntryViewModel entry = _viewEntries.First();
                        _viewEntries.Remove(entry);
                        entry.Dispose();
                        entry = null;
                    }

                    if (!_viewEntries.Any())
                    {
                        SettingsViewModel.SettingsLoaded -= OnDisplaySettingsChanged;
                    }
                }

                _disposed = true;
            }
        }

        #endregion; //Methods
    }
}
