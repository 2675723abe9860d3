/*
 * View model for a dialog that asks one question and takes a text answer, optionally masked as a
 * password and tagged with a request action. If the typed text ends with the end-line marker, the
 * marker is stripped and the dialog is accepted as though the positive button were pressed. The
 * positive and negative commands set the dialog result and ask the base class to close the dialog.
 */
using System;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class InputDialogViewModel : DialogViewModelBase
    {
        private string _question;

        public string Question
        {
            get { return _question; }
            set
            {
                _question = value;
                RaisePropertyChanged(nameof(Question));
            }
        }

        private string _inputValue;
        private string _endLine;

        public string InputValue
        {
            get { return _inputValue; }
            set
            {
                // Returning early for an unchanged value avoids raising a redundant change
                // notification.
                if (value == _inputValue)
                {
                    return;
                }


                // Replace removes every occurrence of the marker, not only the trailing one. For
                // example, "abc" followed by the marker is stored as "abc". This branch closes the
                // dialog without raising a change notification for InputValue.
                if (!string.IsNullOrEmpty(_endLine) && value.EndsWith(_endLine))
                {
                    _inputValue = value.Replace(_endLine, String.Empty);
                    DoPositiveCommand(null);
                    return;
                }

                _inputValue = value;

                RaisePropertyChanged(nameof(InputValue));
            }
        }


        private bool _isPassword;

        public bool IsPassword
        {
            get { return _isPassword; }
            set
            {
                _isPassword = value;
                RaisePropertyChanged(nameof(IsPassword));
            }
        }

        private RequestActions _action;

        public RequestActions Action
        {
            get { return _action; }
            set
            {
                _action = value;
                RaisePropertyChanged(nameof(Action));
            }
        }

        public ICommand PositiveButtonCommand { get; private set; }
        private void DoPositiveCommand(object obj)
        {
            Result = DialogResult.Positive;
            RaiseRequestClose();
        }

        private bool CanDoPositiveCommand(object obj)
        {
            // Null or empty input keeps the positive button disabled.
            if (string.IsNullOrEmpty(InputValue)) return false;
            return true;
        }

        public ICommand NegativeButtonCommand { get; private set; }

        private void DoNegativeCommand(object obj)
        {
            Result = DialogResult.Negative;
            RaiseRequestClose();
        }

        private bool CanDoNegativeCommand(object obj)
        {
            return true;
        }
    }
}
