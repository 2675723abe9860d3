/*
 * Holds the operator list and authorization flags for the settings page, and converts them to and
 * from an OperatorSettings object. Update rebuilds the list and flags from stored settings, and
 * Save builds a new OperatorSettings from the current state. The add, delete and change-password
 * commands edit the list, either directly or through dialog callbacks. Each edit sets
 * SettingsViewModel.SettingsChanged so the settings page knows there are unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class OperatorsListViewModel : PageViewModelBase
    {
        private ObservableCollection<OperatorSettingViewModel> _operators;

        private OperatorSettingViewModel _selectedOperator;

        private bool _hasDefaultValues;

        private bool _authorize_SettingsAccess;

        private bool _authorize_AppExit;

        private bool _enableAuthentication;

        public ObservableCollection<OperatorSettingViewModel> Operators
        {
            get => _operators;
            set
            {
                // Raises a change notification only when a different collection instance is
                // assigned. Adding to or removing from the existing collection is reported by the
                // collection itself.
                if (value != _operators)
                {
                    _operators = value;
                    RaisePropertyChanged(nameof(Operators));
                }
            }
        }

        public OperatorSettingViewModel SelectedOperator
        {
            get => _selectedOperator;
            set
            {
                // Assigning the same value returns early, so bindings receive no notification. The
                // other flag setters below follow the same pattern.
                if (value == _selectedOperator)
                {
                    return;
                }

                _selectedOperator = value;
                RaisePropertyChanged(nameof(SelectedOperator));
            }
        }

        /// <summary>
        /// True when the page was created by Initialize and has not yet been filled by Update.
        /// </summary>
        public bool HasDefaultValues
        {
            get => _hasDefaultValues;
            set
            {
                if (value == _hasDefaultValues)
                {
                    return;
                }

                _hasDefaultValues = value;
                RaisePropertyChanged(nameof(HasDefaultValues));
            }
        }

        public bool AuthorizeSettingsAccess
        {
            get => _authorize_SettingsAccess;
            set
            {
                if (value == _authorize_SettingsAccess)
                {
                    return;
                }

                _authorize_SettingsAccess = value;
                RaisePropertyChanged(nameof(AuthorizeSettingsAccess));
            }
        }

        public bool AuthorizeAppExit
        {
            get => _authorize_AppExit;
            set
            {
                if (value == _authorize_AppExit)
                {
                    return;
                }

                _authorize_AppExit = value;
                RaisePropertyChanged(nameof(AuthorizeAppExit));
            }
        }

        public bool EnableAuthentication
        {
            get => _enableAuthentication;
            set
            {
                if (value == _enableAuthentication)
                {
                    return;
                }

                _enableAuthentication = value;
                RaisePropertyChanged(nameof(EnableAuthentication));
            }
        }

        #region AddNewOperatorCommand

        public ICommand AddNewOperatorCommand { get; private set; }

        /// <summary>
        /// Passes the current usernames to the dialog as a list built at this moment. Operators
        /// added later do not appear in that list. The dialog result is applied in
        /// AddOperatorDialogHandler.
        /// </summary>
        private async void AddNewOperatorCommandHandler(object parameter)
        {
            var dialogVm = new AddOperatorDialogViewModel(Operators.Select(op => op.Username).ToList())
            {
                ViewName = LocalizeManager.Instance.Text_SettingsOperators_AddNewOperatorDialogTitle
            };

            DialogManager.ShowDialog(dialogVm, MainWindow, AddOperatorDialogHandler);
        }

        private bool AddNewOperatorCommandCanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion AddNewOperatorCommand

        #region DeleteSelectedOperatorCommand

        public ICommand DeleteSelectedOperatorCommand { get; private set; }

        private async void DeleteSelectedOperatorCommandHandler(object parameter)
        {
            // Guards against deleting the last administrator. For example, with two administrators
            // the count is 2 and the removal goes ahead; with one, the count is 1 and an error
            // dialog is shown instead. Deleting a non-administrator skips the count.
            if (SelectedOperator.Group == OperatorGroups.Administrator)
            {
                var adminCount = Operators.Count(op => op.Group == OperatorGroups.Administrator);

                if (adminCount <= 1)
                {
                    DialogManager.ShowDialog(
                        new ConfirmDialogViewModel(
                            Properties.Resources.DialogDeleteOperatorErrorLastAdmin,
                            false,
                            LoginDialogSources.SettingsChangesUnsaved,
                            RequestActions.Unknown)
                        {
                            ViewName = Properties.Resources.DialogDeleteOperatorTitle
                        }, MainWindow);

                    // Returning here leaves the list and the SettingsChanged flag untouched.
                    return;
                }
            }

            // SelectedOperator is non-null here because the command's can-execute handler requires
            // it.
            Operators.Remove(SelectedOperator);
            SettingsViewModel.SettingsChanged = true;
        }

        private bool DeleteSelectedOperatorCommandCanExecuteHandler(object parameter)
        {
            return SelectedOperator != null;
        }

        #endregion DeleteSelectedOperatorCommand

        #region ChangePasswordCommand

        public ICommand ChangePasswordCommand { get; private set; }

        private async void ChangePasswordCommandHandler(object parameter)
        {
            var dialogVm = new ChangePasswordDialogViewModel()
            {
                ViewName = Properties.Resources.DialogChangePasswordTitle
            };

            // The new password is applied in ChangePasswordDialogHandler, to whichever operator is
            // selected when the callback runs.
            DialogManager.ShowDialog(dialogVm, MainWindow, ChangePasswordDialogHandler);
        }

        private bool ChangePasswordCommandCanExecuteHandler(object parameter)
        {
            return SelectedOperator != null;
        }

        #endregion ChangePasswordCommand

        public void Update(DORLELIO.Cliptest.Base.ClientSettings.OperatorSettings operatorSettings)
        {
            // Clears the existing collection instead of replacing it, so bindings to Operators
            // keep the same instance. Each stored operator is then wrapped in a new
            // OperatorSettingViewModel, in stored order.
            Operators.Clear();

            foreach (var op in operatorSettings.Operators)
            {
                Operators.Add(new OperatorSettingViewModel(op));
            }

            // Marks the page as holding loaded values rather than the defaults set by Initialize.
            HasDefaultValues = false;

            AuthorizeSettingsAccess = operatorSettings.AuthorizeSettingsAccess;
            AuthorizeAppExit = operatorSettings.AuthorizeAppExit;
            EnableAuthentication = operatorSettings.EnableAuthentication;

            Logger.Log(LogLevels.Debug, "OperatorsListViewModel.Update: Value of the localized controls updated");
        }

        /// <summary>
        /// Builds a fresh settings object on every call, so later edits do not change an object
        /// that was returned earlier. Operators are written in their current display order, each
        /// through its own Save.
        /// </summary>
        public DORLELIO.Cliptest.Base.ClientSettings.OperatorSettings Save()
        {
            var settings = new DORLELIO.Cliptest.Base.ClientSettings.OperatorSettings
            {
                AuthorizeSettingsAccess = AuthorizeSettingsAccess,
                AuthorizeAppExit = AuthorizeAppExit,
                EnableAuthentication = EnableAuthentication
            };

            foreach (var op in Operators)
            {
                settings.Operators.Add(op.Save());
            }

            Logger.Log(LogLevels.Debug, "OperatorsListViewModel.Save: Value of the localized controls updated");
            return settings;
        }

        /// <summary>
        /// Produces the default state. HasDefaultValues is true until the first Update, and both
        /// authorization flags are off. EnableAuthentication keeps the bool default of false.
        /// </summary>
        public static OperatorsListViewModel Initialize()
        {
            return new OperatorsListViewModel
            {
                HasDefaultValues = true,
                AuthorizeSettingsAccess = false,
                AuthorizeAppExit = false
            };
        }

        protected override void Dispose(bool disposing)
        {
            // A repeated call returns early, so the method acts only once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        #region DialogHandlers

        private void AddOperatorDialogHandler(AddOperatorDialogViewModel dialog)
        {
            // Copies the dialog's username, password, group and scan-login choice into a new entry
            // and appends it to the end of the list.
            var newOperator = new OperatorSettingViewModel
            {
                Username = dialog.Username,
                Password = dialog.PasswordInput,
                Group = dialog.Group,
                CanLoginByScan = dialog.CanLoginByScan
            };

            Operators.Add(newOperator);
            SettingsViewModel.SettingsChanged = true;
        }

        private void ChangePasswordDialogHandler(ChangePasswordDialogViewModel dialog)
        {
            // Replaces only the password. The selected operator's username and group are left
            // unchanged.
            SelectedOperator.Password = dialog.PasswordInput;
            SettingsViewModel.SettingsChanged = true;
        }

        #endregion DialogHandlers
    }
}
