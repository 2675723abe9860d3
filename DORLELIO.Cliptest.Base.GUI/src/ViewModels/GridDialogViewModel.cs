/*
 * View model for a dialog that lists arbitrary objects in a grid, confirmed with Apply or
 * dismissed with Cancel. Both commands write Affirmative or Negative into Result before requesting
 * close. SelectedData is only changed from outside this class and holds the picked item for
 * whoever reads the outcome. The parameterless constructor supplies an empty title, an enabled
 * cancel button and an empty list.
 */
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;

using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class GridDialogViewModel : DialogViewModelBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title)
                    return;

                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private IEnumerable<object> _data;
        public IEnumerable<object> Data
        {
            get { return _data; }
            set
            {
                // Reference comparison: assigning a new collection raises PropertyChanged even
                // with the same items, while adding to the current collection raises nothing here.
                if (value == _data)
                    return;

                _data = value;
                RaisePropertyChanged("Data");
            }
        }

        private object _selectedData;
        public object SelectedData
        {
            get { return _selectedData; }
            set
            {
                // Also compared by reference, so a different object that is equal by value still
                // counts as a change.
                if (value == _selectedData)
                    return;

                _selectedData = value;
                RaisePropertyChanged("SelectedData");
            }
        }

        private bool _cancelButtonEnabled;
        public bool CancelButtonEnabled
        {
            get { return _cancelButtonEnabled; }
            set
            {
                if (value == _cancelButtonEnabled)
                    return;

                _cancelButtonEnabled = value;
                RaisePropertyChanged("CancelButtonEnabled");
            }
        }

        private string _affirmativeButtonText;
        public string AffirmativeButtonText
        {
            get { return _affirmativeButtonText; }
            set
            {
                if (value == _affirmativeButtonText)
                    return;
                // Null or empty text is ignored, keeping the previous label, which is "Apply"
                // after construction.
                if (String.IsNullOrEmpty(value))
                    return;

                _affirmativeButtonText = value;
                RaisePropertyChanged("AffirmativeButtonText");
            }
        }

        private string _negativeButtonText;
        public string NegativeButtonText
        {
            get { return _negativeButtonText; }
            set
            {
                if (value == _negativeButtonText)
                    return;
                // Same rule: the label stays "Cancel" if an empty value is assigned.
                if (String.IsNullOrEmpty(value))
                    return;

                _negativeButtonText = value;
                RaisePropertyChanged("NegativeButtonText");
            }
        }

        public ICommand AffirmativeButtonCommand { get; private set; }
        private void AffirmativeButtonCommand_ExecuteHandler(object parameter)
        {
            // Set first so listeners of the close request see the outcome.
            Result = DialogResult.Affirmative;
            RaiseRequestClose();
        }
        private bool AffirmativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public ICommand NegativeButtonCommand { get; private set; }
        private void NegativeButtonCommand_ExecuteHandler(object parameter)
        {
            Result = DialogResult.Negative;
            RaiseRequestClose();
        }
        /// <summary>
        /// Returns true whatever CancelButtonEnabled holds.
        /// </summary>
        private bool NegativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public GridDialogViewModel(string title, bool cancelButtonEnabled, IEnumerable<object> data)
        {
            Title = title;
            CancelButtonEnabled = cancelButtonEnabled;

            AffirmativeButtonCommand  = new RelayCommand(AffirmativeButtonCommand_ExecuteHandler, AffirmativeButtonCommand_CanExecuteHandler);
            AffirmativeButtonText = "Apply";
            NegativeButtonCommand     = new RelayCommand(NegativeButtonCommand_ExecuteHandler, NegativeButtonCommand_CanExecuteHandler);
            NegativeButtonText = "Cancel";

            // A null data argument is stored as is; only the parameterless constructor guarantees
            // a non-null list.
            Data = data;
        }

        public GridDialogViewModel()
            : this(string.Empty, true, new List<object>())
        { }
    }
}
