/*
 * Keeps an editable list of scanner setting view models for a settings screen. The constructor
 * fills the list through UpdateScanner and wires the add and delete commands. Adding appends an
 * entry built from ScannerSetting.GetDefaults(), and deleting removes the entry passed as the
 * command parameter. SaveScanner turns every entry back into a ScannerSetting, in list order.
 * HasDefaultValues is true only on instances from Initialize until UpdateScanner next gets past
 * its tab check.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;


namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class ScannersListSettingsViewModel : ViewModelBase
    {
        #region ::::: Properties ::::: 
        /// <summary>
        /// Gets/sets the list of elements
        /// </summary>
        public ObservableCollection<ScannerSettingViewModel> Elements
        {
            get { return elements; }
            // Raises no PropertyChanged; it is assigned once in the constructor, and bindings
            // follow the collection's own change notifications instead.
            private set
            {
                if (elements == value)
                    return;

                elements = value;
            }
        }
        private ObservableCollection<ScannerSettingViewModel> elements;

        /// <summary>
        /// Gets/sets the selected element
        /// </summary>
        public ScannerSettingViewModel SelectedElement { get { return selectedElement; } set { if (value != selectedElement) { selectedElement = value; RaisePropertyChanged(nameof(SelectedElement)); } } }
        private ScannerSettingViewModel selectedElement;

        /// <summary>
        /// Initialize sets this to true, and each UpdateScanner call that gets past the tab check
        /// sets it back to false.
        /// </summary>
        public bool HasDefaultValues
        {
            get { return hasDefaultValues; }
            set { if (value != hasDefaultValues) { hasDefaultValues = value; RaisePropertyChanged(nameof(HasDefaultValues)); } }
        }
        private bool hasDefaultValues;
        #endregion

        #region ::::: Commands ::::: 
        /// <summary>
        /// Adds a new Scanner 
        /// </summary>
        public ICommand AddScannerCommand { get; private set; } 

        private void AddScanner(object o)
        {
            // The command parameter is ignored; the new entry always starts from
            // ScannerSetting.GetDefaults().
            Elements.Add(new ScannerSettingViewModel(ScannerSetting.GetDefaults()));

            // A count of 1 means the list was empty before this add, so the new entry becomes
            // selected. For example, an empty list gets one entry, the count is 1, and that entry
            // is selected; with two or more entries the selection stays as it was.
            var riskDuplication = (Elements.Count == 1);

            if (riskDuplication)
                SelectedElement = Elements.FirstOrDefault();
        }

        /// <summary>
        /// Deletes the currently selected element
        /// </summary>
        public ICommand DeleteSelectedCommand { get; private set; }

        private void DeleteSelected(object o)
        {
            // Removes the parameter, not SelectedElement, and leaves SelectedElement unchanged
            // even if it pointed at the removed entry.
            Elements.Remove((ScannerSettingViewModel)o);
        }

        private bool CanDeleteSelected(object o)
        {
            return o is ScannerSettingViewModel;
        }
        #endregion

        #region ::::: Constructor ::::: 
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="scanners">The available scanners, available in read-only mode</param>
        /// <param name="configuration">The available configurations, available in read-only mode</param>
        public ScannersListSettingsViewModel(IEnumerable<ScannerSetting> scanners, ScannerMessageConfiguration configuration)
        {
            // Must exist before UpdateScanner runs, since that method clears and refills this
            // collection.
            Elements = new ObservableCollection<ScannerSettingViewModel>();

            UpdateScanner(scanners);

            AddScannerCommand = new RelayCommand(AddScanner);

            DeleteSelectedCommand = new RelayCommand(DeleteSelected, CanDeleteSelected);
        }
        #endregion

        /// <summary>
        /// Save the current settings and returns the list of scanner settings
        /// </summary>
        public List<ScannerSetting> SaveScanner()
        {
            var scanner = new List<ScannerSetting>();

            foreach (var element in Elements)
                scanner.Add(element.Save());

            Logger.Log(LogLevels.Info, string.Format("Succesfully saved CivaScannersListSettingsViewModel"));

            return scanner;
        }

        /// <summary>
        /// Updates the list of available scanners
        /// </summary>
        /// <param name="scanners"></param>
        public void UpdateScanner(IEnumerable<ScannerSetting> scanners)
        {
            // This check runs before the null check, so while the tab is disabled a null list is
            // accepted and the list is left as it was.
            if (!Constants.EnabledViewScannerSettingTab)
                return;

            if (scanners == null)
                throw new ArgumentNullException(nameof(scanners));

            HasDefaultValues = false;

            Elements.Clear();

            foreach (var scanner in scanners)
                Elements.Add(new ScannerSettingViewModel(scanner));

            // Null when the given sequence is empty.
            SelectedElement = Elements.FirstOrDefault();

            Logger.Log(LogLevels.Info, string.Format("Succesfully updated CivaScannersListSettingsViewModel"));
        }

        /// <summary>
        /// Initialize instance of Scanner settings with an empty scanner list
        /// </summary>
        /// <returns></returns>
        public static ScannersListSettingsViewModel Initialize()
        {
            // The initializer runs after the constructor, so it overrides the false that
            // UpdateScanner set there.
            return new ScannersListSettingsViewModel(new List<ScannerSetting>(),
                                                    ScannerMessageConfiguration.GetDefaults())
            {
                HasDefaultValues = true
            };
        }
    }
}
