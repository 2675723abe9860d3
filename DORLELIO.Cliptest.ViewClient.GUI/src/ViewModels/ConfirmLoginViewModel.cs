/*
 * Runs a password re-check in a dialog. The typed value is compared against a set of stored
 * passwords, each passed through Helper.Decrypt, and the dialog closes with Accept on any match. A
 * wrong entry raises a counter, shows how many attempts remain and clears the input. Once the
 * counter passes MaxRetries, the dialog closes with Negative. The constructor supplies the
 * password list and the retry limit, and every property setter notifies the view on each
 * assignment, even when the value is unchanged.
 */
using Microsoft.Xaml.Behaviors;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels {
    public partial class ConfirmLoginViewModel : DialogViewModelBase {
        private IEnumerable<string> possiblePasswords;
        private int maxRetries;
        private int currentRetries;
        private string inputValue;
        private string error;
        public IEnumerable<string> PossiblePasswords {
            get {
                return possiblePasswords;
            }
            set {
                possiblePasswords = value;
                base.RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16632));
            }
        }
        public int MaxRetries {
            get {
                return maxRetries;
            }
            set {
                maxRetries = value;
                base.RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16670));
            }
        }
        public int CurrentRetries {
            get {
                return currentRetries;
            }
            set {
                currentRetries = value;
                base.RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16694));
            }
        }
        public string InputValue {
            get {
                return inputValue;
            }
            set {
                inputValue = value;
                base.RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16726));
            }
        }
        public ICommand PositiveButtonCommand { get; private set; }
        private void ExecutePositive(object parameter) {
            // The counter rises before the check. With MaxRetries 3, wrong attempts one to three
            // show 2, 1 and 0 remaining, and the fourth wrong attempt closes with Negative, giving
            // MaxRetries + 1 attempts in all.
            CurrentRetries++;
            // Any stops at the first matching entry, so later entries are not decrypted once a
            // match is found.
            bool wrongPassword = !PossiblePasswords.Any(MatchesInput);
            if (!wrongPassword) {
                base.Result = DialogResult.Accept;
                base.RaiseRequestClose();
                return;
            }
            if (CurrentRetries <= MaxRetries) {
                Error = $"{AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16750)}{MaxRetries - CurrentRetries}{AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16848)}";
                // Clearing the input makes CanExecutePositive return false until something new is
                // typed.
                InputValue = string.Empty;
                return;
            }
            base.Result = DialogResult.Negative;
            base.RaiseRequestClose();
        }
        private bool CanExecutePositive(object parameter) {
            // Null or empty input disables confirming; whitespace-only input is allowed and
            // compared as typed.
            return !string.IsNullOrEmpty(InputValue);
        }
        public ICommand NegativeButtonCommand { get; private set; }
        private void ExecuteNegative(object parameter) {
            base.Result = DialogResult.Negative;
            base.RaiseRequestClose();
        }
        private bool CanExecuteNegative(object parameter) {
            return true;
        }
        public string Error {
            get {
                return error;
            }
            set {
                error = value;
                base.RaisePropertyChanged(AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(16880));
            }
        }
        public ConfirmLoginViewModel(IEnumerable<string> passwords, int maxRetries) : this() {
            // Select is deferred, so Decrypt runs again each time the sequence is enumerated, that
            // is on every confirm attempt. A null passwords argument throws here. The
            // parameterless constructor runs first.
            PossiblePasswords = passwords.Select<string, string>(Helper.Decrypt);
            MaxRetries = maxRetries;
        }
        private bool MatchesInput(string password) {
            // string.Equals here is ordinal and case-sensitive, so "Secret" does not match
            // "secret".
            return password.Equals(InputValue);
        }
    }
}
