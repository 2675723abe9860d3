/*
 * Holds the input of a dialog that creates an operator: a username, a password entered twice, an
 * operator group and a scan-login flag. Bound views query the IDataErrorInfo indexer for each
 * property, which routes to ValidateProperty. That method returns a localized message, empty when
 * valid, and also sets the matching IsValid flag. CanExecuteAffirmativeButtonCommand reads only
 * those flags, so the confirm command is enabled only after validation has run for all three text
 * fields. Both commands set Result and then ask the dialog to close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using System.ComponentModel;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class AddOperatorDialogViewModel : DialogViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Chains to the parameterless constructor, then stores the list that ValidateProperty uses
        /// to reject duplicate usernames.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddOperatorDialogViewModel(List<string> existingUsernames) : this()
        {
            ExistingUsernames = existingUsernames;
        }



        #region Public Propreties
        private List<string> _existingUsernames;
        /// <summary>
        /// The setter compares by reference, so assigning a different list instance with the same
        /// names still raises a change.
        /// </summary>
        public List<string> ExistingUsernames
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _existingUsernames;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _existingUsernames)
                {
                    _existingUsernames = value;
                    RaisePropertyChanged("ExistingUsernames");
                }
            }
        }


        private string _username;
        public string Username
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _username; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _username)
                {
                    _username = value;
                    RaisePropertyChanged("Username");
                    // After the raw value is stored, a non-empty name is written back trimmed.
                    // This re-enters the setter, which stores and announces the trimmed string,
                    // and the recursion stops because trimming it again yields an equal value. For
                    // example, " anna " is stored, then "anna" replaces it with a second
                    // notification, so ValidateProperty and the duplicate check see the trimmed
                    // name.
                    if (!string.IsNullOrEmpty(Username))
                    {
                        Username = Username.Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Set only by ValidateProperty and read by CanExecuteAffirmativeButtonCommand.
        /// </summary>
        private bool _usernameIsValid;

        public bool UsernameIsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _usernameIsValid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _usernameIsValid)
                {
                    _usernameIsValid = value;
                    RaisePropertyChanged("UsernameIsValid");
                }
            }
        }

        private string _passwordInput;
        public string PasswordInput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _passwordInput; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _passwordInput)
                {
                    _passwordInput = value;
                    RaisePropertyChanged("PasswordInput");
                    // Announcing PasswordConfirmation as well makes a bound view revalidate the
                    // other field, so its mismatch message clears once both values agree.
                    RaisePropertyChanged("PasswordConfirmation");
                }
            }
        }

        private bool _passwordInputIsValid;
        public bool PasswordInputIsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _passwordInputIsValid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _passwordInputIsValid)
                {
                    _passwordInputIsValid = value;
                    RaisePropertyChanged("PasswordInputIsValid");
                }
            }

        }

        private string _passwordConfirmation;
        public string PasswordConfirmation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _passwordConfirmation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _passwordConfirmation)
                {
                    _passwordConfirmation = value;
                    RaisePropertyChanged("PasswordConfirmation");
                    // Same cross-notification in the other direction: editing the confirmation
                    // revalidates PasswordInput.
                    RaisePropertyChanged("PasswordInput");
                }
            }
        }

        private bool _passwordConfirmationIsValid;
        public bool PasswordConfirmationIsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _passwordConfirmationIsValid; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _passwordConfirmationIsValid)
                {
                    _passwordConfirmationIsValid = value;
                    RaisePropertyChanged("PasswordConfirmationIsValid");
                }
            }
        }

        /// <summary>
        /// Group and CanLoginByScan are not checked by ValidateProperty and do not affect whether
        /// the affirmative command can run.
        /// </summary>
        private DORLELIO.Cliptest.Base.DataTypes.Enums.OperatorGroups _group;
        public OperatorGroups Group
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _group;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _group)
                {
                    _group = value;
                    RaisePropertyChanged("Group");
                }
            }
        }

        private bool _canLoginByScan;
        public bool CanLoginByScan
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _canLoginByScan; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _canLoginByScan)
                {
                    _canLoginByScan = value;
                    RaisePropertyChanged("CanLoginByScan");
                }
            }
        }

        #endregion

        #region Dialog Commands
        /// <summary>
        /// No object-level error is reported; every message comes per property through the indexer.
        /// </summary>
        public string Error => string.Empty;

        /// <summary>
        /// Called by the binding system with a property name; an empty string means the property is
        /// valid.
        /// </summary>
        public string this[string columnName] => ValidateProperty(columnName);


        /// <summary>
        /// The setter is private, so only this class can assign the command object.
        /// </summary>
        public ICommand AffirmativeButtonCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteAffirmativeButtonCommand(object parameter)
        {
            // Result is set before the close request, so the outcome is already in place when the
            // close is raised.
            Result = DialogResult.Affirmative;
            RaiseRequestClose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteAffirmativeButtonCommand(object parameter)
        {
            // All three flags must be true. Because they change only when ValidateProperty runs, a
            // field the view never queried keeps its initial false and blocks the command.
            return UsernameIsValid && PasswordInputIsValid && PasswordConfirmationIsValid;
        }
        public ICommand NegativeButtonCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteNegativeButtonCommand(object parameter)
        {
            Result = DialogResult.Negative;
            RaiseRequestClose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteNegativeButtonCommand(object parameter)
        {
            // Cancelling is always allowed, even with invalid input.
            return true;
        }
        #endregion

        #region private Methods
        /// <summary>
        /// Returns the localized message for the first failing rule of the named property, or an
        /// empty string. Names not handled here, such as Group, always yield an empty string. Each
        /// branch also updates that property's IsValid flag, so this lookup is what drives the
        /// affirmative command.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ValidateProperty(string columnName)
        {
            string result = string.Empty;
            switch (columnName)
            {
                case "Username":
                    // A whitespace-only name counts as empty. A name that passes is checked
                    // against ExistingUsernames with the list's default, case-sensitive string
                    // equality, so "Anna" is accepted when only "anna" exists.
                    if ((object)Username == null || string.IsNullOrEmpty(Username.Trim()))
                    {
                        result = LocalizeManager.Instance.Validation_AddOperator_UsernameEmpty;
                        UsernameIsValid = false;
                    }
                    else if (ExistingUsernames.Contains(Username))
                    {
                        result = LocalizeManager.Instance.Validation_AddOperator_UsernameExists;
                        UsernameIsValid = false;
                    }
                    else
                    {
                        UsernameIsValid = true;
                    }
                    break;
                case "PasswordInput":
                    // Equality is checked before emptiness, so a mismatch is reported even when
                    // one side is an empty string. When both match, whitespace-only passwords are
                    // rejected, though the stored password itself is never trimmed. For example,
                    // "abc" against "abd" gives the not-identical message, while "   " against "
                    // " gives the empty-password message.
                    if (PasswordInput.Equals(PasswordConfirmation))
                    {
                        if ((object)PasswordInput == null || string.IsNullOrEmpty(PasswordInput.Trim()))
                        {
                            result = LocalizeManager.Instance.Validation_AddOperator_PasswordEmpty;
                            PasswordInputIsValid = false;
                        }
                        else
                        {
                            PasswordInputIsValid = true;
                        }
                    }
                    else
                    {
                        result = LocalizeManager.Instance.Validation_AddOperator_PasswordNotIdentical;
                        PasswordInputIsValid = false;
                    }
                    break;
                case "PasswordConfirmation":
                    // Mirrors the PasswordInput case with the operands swapped, setting
                    // PasswordConfirmationIsValid instead, so both fields report the same outcome
                    // for the same pair of values.
                    if (PasswordConfirmation.Equals(PasswordInput))
                    {
                        if ((object)PasswordConfirmation == null || string.IsNullOrEmpty(PasswordConfirmation.Trim()))
                        {
                            result = LocalizeManager.Instance.Validation_AddOperator_PasswordEmpty;
                            PasswordConfirmationIsValid = false;
                        }
                        else
                        {
                            PasswordConfirmationIsValid = true;
                        }
                    }
                    else
                    {
                        result = LocalizeManager.Instance.Validation_AddOperator_PasswordNotIdentical;
                        PasswordConfirmationIsValid = false;
                    }
                    break;
            }
            return result;
        }

        #endregion
    }
}
