/*
 * Holds the editable list of scan code sequences for a scanner message configuration and converts
 * between that list and the configuration's flat Required entries. Update groups the entries by
 * SequenceId into one sequence view model each. Save flattens the sequences back, numbering their
 * entries as one continuous run. Add and Remove commands edit the list through the current
 * selection. HasDefaultValues is set by Initialize and cleared once Update loads a configuration.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Linq;
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ScanCodeSettingsViewModel : ViewModelBase
    {
        #region Properties
        public ExtendedObservableCollection<ScanCodeSequenceViewModel> ScanCodeSequences
        {
            get => _scanCodeSequences;
            set
            {
                if (value == _scanCodeSequences)
                    return;

                _scanCodeSequences = value;
                RaisePropertyChanged(nameof(ScanCodeSequences));
            }
        }
        public ScanCodeSequenceViewModel SelectedScanCodeSequence
        {
            get => _selectedScanSequence;
            set
            {
                if (value == _selectedScanSequence)
                    return;

                _selectedScanSequence = value;
                RaisePropertyChanged(nameof(SelectedScanCodeSequence));
            }
        }
        public bool HasDefaultValues
        {
            get => _hasDefaultValues;
            set
            {
                if (value == _hasDefaultValues)
                    return;

                _hasDefaultValues = value;
                RaisePropertyChanged(nameof(HasDefaultValues));
            }
        }
        public ICommand AddScanCodeSet
        {
            get;
            private set;
        }
        /// <summary>
        /// Selects the new empty sequence first, so the same instance is both appended and left
        /// selected for editing.
        /// </summary>
        private void Add(object b)
        {
            SelectedScanCodeSequence = new ScanCodeSequenceViewModel();
            ScanCodeSequences.Add(SelectedScanCodeSequence);
        }
        private bool CanAdd(object b) => true;

        public ICommand RemoveScanCodeSet
        {
            get;
            private set;
        }
        /// <summary>
        /// Clearing the selection afterwards makes CanRemove false until another sequence is
        /// picked.
        /// </summary>
        private void Remove(object b)
        {
            ScanCodeSequences.Remove(SelectedScanCodeSequence);
            SelectedScanCodeSequence = null;
        }
        private bool CanRemove(object b) => SelectedScanCodeSequence != null;
        #endregion

        #region Methods
        /// <summary>
        /// Each sequence receives the count of entries already collected as its starting offset.
        /// For example, with sequences of 3 and 2 entries, the first gets 0 and the second gets 3.
        /// </summary>
        public ScannerMessageConfiguration Save()
        {
            ScannerMessageConfiguration configuration = new ScannerMessageConfiguration();
            foreach (var item in ScanCodeSequences)
            {
                configuration.Required.AddRange(item.Save(configuration.Required.Count));
            }

            return configuration;
        }

        /// <summary>
        /// Updates a setting instance
        /// </summary>
        /// <param name="configuration">Configuration to update</param>
        public void Update(ScannerMessageConfiguration configuration)
        {
            // Clearing first makes Update replace the current sequences instead of appending to
            // them.
            ScanCodeSequences.Clear();

            // Sorting before grouping keeps each group's entries in Index order. GroupBy emits
            // groups in order of first key occurrence, so sequences follow the lowest Index of
            // each group.
            foreach (var grouped in from req in configuration.Required orderby req.Index ascending group req by req.SequenceId)
            {
                var requiredList = grouped.ToList();

                // The clip test takes precedence over the empty test: one entry flagged for the
                // clip test makes the whole group a Cliptest sequence, and a group with neither
                // flag is Optional.
                var scanCodeSequenceType = requiredList.Any(scanCode => scanCode.RequiredForCliptest)
                ? ScanCodeSequenceTypes.Cliptest
                : requiredList.Any(scanCode => scanCode.RequiredForEmptytest)
                    ? ScanCodeSequenceTypes.Emptytest
                    : ScanCodeSequenceTypes.Optional;

                // The name and EnforceSequence come from the group's lowest-Index entry. A key
                // that does not parse as a GUID becomes Guid.Empty, and a missing first entry
                // gives a null name and no enforcement.
                ScanCodeSequences.Add(new ScanCodeSequenceViewModel(requiredList.FirstOrDefault()?.SequenceName, scanCodeSequenceType, Guid.TryParse(grouped.Key, out var sequenceId) ? sequenceId : Guid.Empty, requiredList, requiredList.FirstOrDefault()?.EnforceSequence ?? false));
            }

            // Values loaded from a configuration are no longer the defaults.
            HasDefaultValues = false;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Pairs each command with its can-execute check, so Remove is only enabled while a
        /// sequence is selected.
        /// </summary>
        private void CreateCommands()
        {
            AddScanCodeSet = new RelayCommand(Add, CanAdd);
            RemoveScanCodeSet = new RelayCommand(Remove, CanRemove);
        }

        /// <summary>
        /// Initializes instance of <see cref="ScanCodeSettingsViewModel"/>
        /// </summary>
        public static ScanCodeSettingsViewModel Initialize() =>
            new ScanCodeSettingsViewModel(ScannerMessageConfiguration.GetDefaults())
            {
                HasDefaultValues = true
            };
        #endregion

        #region Fields
        /// <summary>
        /// Backing fields change only through their properties, which skip unchanged values and
        /// otherwise raise PropertyChanged.
        /// </summary>
        private ExtendedObservableCollection<ScanCodeSequenceViewModel> _scanCodeSequences;
        private ScanCodeSequenceViewModel _selectedScanSequence;
        private bool _hasDefaultValues;
        #endregion
    }
}
