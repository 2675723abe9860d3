/*
 * Backs a dialog where the user types a new password twice. It validates the two entries through
 * IDataErrorInfo and enables the accept command only when both pass. Each text setter raises
 * notifications under both keys that ValidateProperty recognises, so editing either box sends the
 * view back through the indexer for both fields. The indexer writes the two validity flags as a
 * side effect, and CanExecuteAffirmative reads those flags. The flags are therefore only current
 * after the indexer has been queried for both keys. Accept and cancel each set a result on the
 * base class and ask it to close.
 */
using Microsoft.Xaml.Behaviors;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System;
using System.ComponentModel;
using System.Windows.Input;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels {
    public partial class ChangePasswordDialogViewModel : DialogViewModelBase, IDataErrorInfo {
        /// <summary>
        /// Both validity flags start false, so the affirmative command stays disabled until
        /// validation has succeeded once for each entry.
        /// </summary>
        private string passwordInput;
        private bool passwordInputIsValid;
        private string passwordConfirmation;
        private bool passwordConfirmationIsValid;
        public string PasswordInput {
            get {
                return passwordInput;
            }
            set {
                // The equality guard skips notification when the same text is assigned again,
                // avoiding a redundant round of validation.
                if (passwordInput == value) {
                    return;
                }
                passwordInput = value;
                // Notifies under both keys because whether one entry matches depends on the other;
                // the confirmation setter raises the same two keys in swapped order.
                RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16380));
                RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16410));
            }
        }
        public bool PasswordInputIsValid {
            get {
                return passwordInputIsValid;
            }
            set {
                // The guard means a notification goes out only when validation flips the flag, not
                // on every indexer query.
                if (value == passwordInputIsValid) {
                    return;
                }
                passwordInputIsValid = value;
                RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16454));
            }
        }
        public string PasswordConfirmation {
            get {
                return passwordConfirmation;
            }
            set {
                if (value == passwordConfirmation) {
                    return;
                }
                passwordConfirmation = value;
                RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16410));
                RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16380));
            }
        }
        public bool PasswordConfirmationIsValid {
            get {
                return passwordConfirmationIsValid;
            }
            set {
                if (value == passwordConfirmationIsValid) {
                    return;
                }
                passwordConfirmationIsValid = value;
                RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16498));
            }
        }
        /// <summary>
        /// Returns the same lookup value whatever the state; the per-field messages come only from
        /// the indexer.
        /// </summary>
        public string Error {
            get {
                return AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16602);
            }
        }
        /// <summary>
        /// An empty string means no error, and any key other than the two handled in
        /// ValidateProperty always yields empty.
        /// </summary>
        public string this[string columnName] {
            get {
                return ValidateProperty(columnName);
            }
        }
        public ICommand AffirmativeButtonCommand { get; private set; }
        private void ExecuteAffirmative(object parameter) {
            base.Result = DialogResult.Accept;
            base.RaiseRequestClose();
        }
        /// <summary>
        /// Depends on flags written by ValidateProperty, not on the texts themselves, so it lags
        /// until the indexer has run.
        /// </summary>
        private bool CanExecuteAffirmative(object parameter) {
            return PasswordInputIsValid && PasswordConfirmationIsValid;
        }
        public ICommand NegativeButtonCommand { get; private set; }
        private void ExecuteNegative(object parameter) {
            base.Result = DialogResult.Negative;
            base.RaiseRequestClose();
        }
        private bool CanExecuteNegative(object parameter) {
            return true;
        }
        /// <summary>
        /// Mismatch is tested before emptiness, so only one message shows per field. Example: "abc"
        /// against "abd" gives the not-identical message. Two null entries count as equal under
        /// string.Equals and fall through to the empty message, and "   " in both boxes trims to
        /// empty and is rejected too.
        /// </summary>
        private string ValidateProperty(string columnName) {
            string error = string.Empty;
            if (columnName == AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16380)) {
                if (!string.Equals(PasswordInput, PasswordConfirmation)) {
                    error = DORLELIO.Cliptest.ViewClient.GUI.Localization.LocalizeManager.Instance.Validation_ChangePassword_PasswordNotIdentical;
                    PasswordInputIsValid = false;
                } else if (PasswordInput == null || string.IsNullOrEmpty(PasswordInput.Trim())) {
                    error = DORLELIO.Cliptest.ViewClient.GUI.Localization.LocalizeManager.Instance.Validation_ChangePassword_PasswordEmpty;
                    PasswordInputIsValid = false;
                } else {
                    PasswordInputIsValid = true;
                }
            } else if (columnName == AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16410)) {
                if (!string.Equals(PasswordConfirmation, PasswordInput)) {
                    error = DORLELIO.Cliptest.ViewClient.GUI.Localization.LocalizeManager.Instance.Validation_ChangePassword_PasswordNotIdentical;
                    PasswordConfirmationIsValid = false;
                } else if (PasswordConfirmation == null || string.IsNullOrEmpty(PasswordConfirmation.Trim())) {
                    error = DORLELIO.Cliptest.ViewClient.GUI.Localization.LocalizeManager.Instance.Validation_ChangePassword_PasswordEmpty;
                    PasswordConfirmationIsValid = false;
                } else {
                    PasswordConfirmationIsValid = true;
                }
            }
            return error;
        }
    }
}
