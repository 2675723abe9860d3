/*
 * Base for dashboard control configuration dialogs: it carries the control type, a validity flag
 * and the OK and Cancel button logic shared by the concrete dialogs. The OK handler is enabled
 * only while IsValid is true, Cancel is always enabled, and both handlers set the dialog result
 * and then request closing.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System;
using System.Windows.Input;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public abstract partial class DockConfigurationViewModelBase : DialogViewModelBase
    {
        private DashboardControlType type;
        private bool isValid;

        private ICommand positiveButtonCommand;
        private ICommand negativeButtonCommand;

        public DashboardControlType Type
        {
            get => type;
            set => type = value;
        }
        public bool IsValid
        {
            get => isValid;
            set
            {
                // Here the flag is true when nothing changed, the reverse of the other setters, so
                // equal writes return early.
                bool raised = value == isValid;

                if (raised)
                {
                    return;
                }
                    
                isValid = value;

                base.RaisePropertyChanged(nameof(IsValid));

            }
        }
        public ICommand PositiveButtonCommand { get => positiveButtonCommand; private set => positiveButtonCommand = value; }
        public ICommand NegativeButtonCommand { get => negativeButtonCommand; private set => negativeButtonCommand = value; }

        private void OnPositiveButton(object parameter)
        {
            // Result is set before the close request, so whoever handles the close already sees
            // Ok.
            base.Result = DialogResult.Ok;
            base.RaiseRequestClose();
        }

        private bool CanExecutePositiveButton(object parameter)
        {
            return IsValid;
        }

        private void OnNegativeButton(object parameter)
        {
            base.Result = DialogResult.Cancel;
            base.RaiseRequestClose();
        }

        private bool CanExecuteNegativeButton(object parameter)
        {
            return true;
        }
    }
}
