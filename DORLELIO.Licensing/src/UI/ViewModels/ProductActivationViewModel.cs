/*
 * Runs the product-activation step of a licensing wizard. ActivateStep gathers the licenses whose
 * Exists is false into LicensesToActivate, and SelectedLicenseIndex walks that list one entry at a
 * time. A key can be typed, fetched from the activation server over HTTP, or pasted from the
 * clipboard. Every path writes the key into the MaskedTextBox, so its TextChanged handler does all
 * validation and sets ActivationKeyIsValid, the license's key bytes and ProductActivationFinished.
 * MaskedTextBoxActivationKey must be assigned before any command or clipboard method runs, since
 * each of them writes to its Text.
 */
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.Core.Helper;
using DORLELIO.Licensing.MVVM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using MessageBox = System.Windows.MessageBox;

namespace DORLELIO.Licensing.UI.ViewModels
{
    public partial class ProductActivationViewModel : LicensingStepViewModelBase
    {
        private SolidColorBrush _missingLicenseBrush;
        private SolidColorBrush _existingLicenseBrush;
        /// <summary>
        /// Base address for the automatic-activation request; the path and query are appended to it
        /// by plain string concatenation.
        /// </summary>
        private string _activationServerURL;
        private FastObservableCollection<LicenseViewModel> _licenses;
        private FastObservableCollection<LicenseViewModel> _licensesToActivate;
        private LicenseViewModel _selectedLicense;
        private MaskedTextBox _maskedTextBoxActivationKey;
        private bool _activationKeyIsValid;
        private int _selectedLicenseIndex;
        private bool _productActivationFinished;
        private ICommand _nextLicenseCommand;
        private ICommand _skipLicenseCommand;
        private ICommand _automaticActivationCommand;

        public FastObservableCollection<LicenseViewModel> Licenses
        {
            get => _licenses;
            set
            {
                if (value == _licenses) return;
                _licenses = value;
                RaisePropertyChanged(nameof(Licenses));
            }
        }
        /// <summary>
        /// Subset of Licenses still needing a key, rebuilt by ActivateStep each time the step is
        /// shown.
        /// </summary>
        public FastObservableCollection<LicenseViewModel> LicensesToActivate
        {
            get => _licensesToActivate;
            set
            {
                if (value == _licensesToActivate) return;
                _licensesToActivate = value;
                RaisePropertyChanged(nameof(LicensesToActivate));
            }
        }
        public LicenseViewModel SelectedLicense
        {
            get => _selectedLicense;
            set
            {
                if (value != _selectedLicense)
                {
                    _selectedLicense = value;
                    RaisePropertyChanged(nameof(SelectedLicense));
                    // StatusMessage depends on SelectedLicenseIndex, whose setter raises nothing,
                    // so index changes reach the view only through this notification.
                    RaisePropertyChanged(nameof(StatusMessage));
                }
            }
        }
        public MaskedTextBox MaskedTextBoxActivationKey
        {
            get => _maskedTextBoxActivationKey;
            set
            {
                if (value == _maskedTextBoxActivationKey) return;
                // The handler is removed from the old box before being added to the new one, so
                // exactly one control feeds the handler; assigning null only detaches it, which
                // Dispose relies on.
                if (_maskedTextBoxActivationKey != null) _maskedTextBoxActivationKey.TextChanged -= MaskedTextBoxActivationKey_TextChanged;
                _maskedTextBoxActivationKey = value;
                if (_maskedTextBoxActivationKey != null) _maskedTextBoxActivationKey.TextChanged += MaskedTextBoxActivationKey_TextChanged;
            }
        }
        public bool ActivationKeyIsValid
        {
            get => _activationKeyIsValid;
            set
            {
                if (value == _activationKeyIsValid) return;
                _activationKeyIsValid = value;
                RaisePropertyChanged(nameof(ActivationKeyIsValid));
            }
        }
        public int SelectedLicenseIndex
        {
            get => _selectedLicenseIndex;
            private set => _selectedLicenseIndex = value;
        }
        public string StatusMessage
        {
            // Example: index 0 with three entries whose Exists is false formats the arguments 1
            // and 3.
            get => string.Format(DORLELIO.Licensing.Properties.Resources.WizardStepProductActivationStatus, SelectedLicenseIndex + 1, LicensesToActivate.Count(lic => !lic.Exists));
        }
        public bool ProductActivationFinished
        {
            get => _productActivationFinished;
            private set
            {
                if (value == _productActivationFinished) return;
                _productActivationFinished = value;
                RaisePropertyChanged(nameof(ProductActivationFinished));
            }
        }
        public ICommand NextLicenseCommand
        {
            get => _nextLicenseCommand;
            private set => _nextLicenseCommand = value;
        }
        private void ExecuteNextLicenseCommand(object arg)
        {
            int tmpLicenseIndex = SelectedLicenseIndex;
            SelectedLicenseIndex = tmpLicenseIndex + 1;
            // CanExecuteNextLicenseCommand only allows this while index < Count - 1, so with Count
            // 3 an index of 1 moves to 2 and stays in range.
            SelectedLicense = LicensesToActivate.ElementAt(SelectedLicenseIndex);
            // Runs after SelectedLicense changes, so the TextChanged handler resets
            // ActivationKeyIsValid and clears ActivationKeyBinary on the newly selected license,
            // not on the one just activated.
            MaskedTextBoxActivationKey.Text = string.Empty;
        }
        private bool CanExecuteNextLicenseCommand(object arg)
        {
            return ActivationKeyIsValid && SelectedLicenseIndex < LicensesToActivate.Count - 1;
        }
        public ICommand SkipLicenseCommand
        {
            get => _skipLicenseCommand;
            private set => _skipLicenseCommand = value;
        }
        private void ExecuteSkipLicenseCommand(object arg)
        {
            int tmpLicenseIndex = SelectedLicenseIndex;
            SelectedLicenseIndex = tmpLicenseIndex + 1;
            // Example: with two licenses, skipping at index 1 gives 2, which clears the selection
            // and ends the step without a key.
            if (!(SelectedLicenseIndex < LicensesToActivate.Count))
            {
                SelectedLicense = null;
                ProductActivationFinished = true;
            }
            else
            {
                SelectedLicense = LicensesToActivate.ElementAt(SelectedLicenseIndex);
                MaskedTextBoxActivationKey.Text = string.Empty;
            }
        }
        private bool CanExecuteSkipLicenseCommand(object arg)
        {
            if (SelectedLicenseIndex < LicensesToActivate.Count)
            {
                // Checks every entry in LicensesToActivate, not only the selected one.
                return LicensesToActivate.Any(lic => string.IsNullOrEmpty(lic.ActivationKey));
            }
            return false;
        }
        public ICommand AutomaticActivationCommand
        {
            get => _automaticActivationCommand;
            private set => _automaticActivationCommand = value;
        }
        private void ExecuteAutomaticActivationCommand(object arg)
        {
            // The server is asked by license key and installation id.
            var webRequest = WebRequest.Create(_activationServerURL + @"api\ProductActivation\Get?licenseKey=" + SelectedLicense.LicenseKey + @"&installationId=" + SelectedLicense.InstallationId);
            try
            {
                HttpWebResponse hwr = (HttpWebResponse)webRequest.GetResponse();
                if (hwr.StatusCode == HttpStatusCode.OK)
                {
                    StreamReader sr = new StreamReader(hwr.GetResponseStream());
                    // The first line of the reply is a status word; the OK and INVALIDCHANNEL
                    // cases read a second line, and a status word not listed here shows nothing.
                    string line = sr.ReadLine();
                    switch (line)
                    {
                        case "OK":
                            // Writing the key into the box lets the TextChanged handler validate
                            // it like a typed key.
                            MaskedTextBoxActivationKey.Text = sr.ReadLine();
                            break;
                        case "NOT_FOUND":
                            MessageBox.Show(DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationLicenseNotFound, DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            break;
                        case "FATAL":
                            MessageBox.Show(DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationFatalError, DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            break;
                        case "INVALIDCHANNEL":
                            MessageBox.Show(string.Format(DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationInvalidChannel, sr.ReadLine()), DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            break;
                        case "BADREQUEST":
                            MessageBox.Show(DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationBadRequest, DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            break;
                        case "UNAVAILABLE":
                            MessageBox.Show(DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationServiceUnavailable, DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                            break;
                    }
                }
                else
                {
                    // HttpWebRequest already throws WebException for error status codes, and this
                    // exception is caught below too, so in every failure the user sees the
                    // configuration-error message.
                    throw new Exception(DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationCommunicationError);
                }
            }
            catch
            {
                MessageBox.Show(DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationConfigurationError, DORLELIO.Licensing.Properties.Resources.MessageAutomaticActivationErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private bool CanExecuteAutomaticActivationCommand(object arg)
        {
            // Enabled only while a license is selected and no valid key has been entered yet.
            return SelectedLicense != null && !ActivationKeyIsValid;
        }

        public ProductActivationViewModel(FastObservableCollection<LicenseViewModel> licenses) : this()
        {
            Licenses = licenses;
            // Needs LicensesToActivate to exist already; SelectedLicense becomes its first entry,
            // or null if it is empty.
            SelectedLicense = LicensesToActivate.FirstOrDefault();
        }

        private void MaskedTextBoxActivationKey_TextChanged(object sender, EventArgs e)
        {
            if (sender is not MaskedTextBox maskedTextBox) return;
            string activationKey = maskedTextBox.Text;
            // Any length other than 8 counts as incomplete: the key is marked invalid and the
            // license's stored key bytes are cleared.
            if (activationKey.Length != 8)
            {
                ActivationKeyIsValid = false;
                SelectedLicense.ActivationKeyBinary = null;
                return;
            }
            try
            {
                // Any exception from the hex conversion or from the validation is caught below and
                // treated as an invalid key.
                ActivationKeyIsValid = BELTEZALicenseCalculation.Validate(SelectedLicense.ModuleName, SelectedLicense.LicenseKeyBinary, activationKey.ToHexByteArray());
                if (ActivationKeyIsValid)
                {
                    SelectedLicense.ActivationKeyBinary = activationKey.ToHexByteArray();

                    // ActivatedAt is stamped in UTC only when the key validates; an invalid key
                    // resets it to DateTime.MaxValue instead.
                    SelectedLicense.ActivatedAt = DateTime.UtcNow;
                    // A valid key on an earlier license does not finish the step; the user still
                    // moves on with Next or Skip.
                    if (SelectedLicenseIndex == LicensesToActivate.Count - 1) ProductActivationFinished = true;
                }
                else
                {
                    SelectedLicense.ActivationKeyBinary = null;
                    SelectedLicense.ActivatedAt = DateTime.MaxValue;
                    ProductActivationFinished = false;
                }
            }
            catch (Exception)
            {
                SelectedLicense.ActivationKeyBinary = null;
                ActivationKeyIsValid = false;
                ProductActivationFinished = false;
            }
        }
        public override void ActivateStep()
        {
            base.ActivateStep();
            // Clearing and refilling on each activation drops licenses that have gained Exists
            // since the step was last shown.
            LicensesToActivate.Clear();
            LicensesToActivate.AddRange(Licenses.Where(lic => !lic.Exists));
            if (LicensesToActivate.Count == 0)
            {
                // An index of -1 keeps CanExecuteNextLicenseCommand false, and StatusMessage then
                // shows 0 as the position.
                SelectedLicenseIndex = -1;

                // Is already activated
                ProductActivationFinished = true;
                return;
            }
            // Activate only first license
            SelectedLicenseIndex = 0;
            SelectedLicense = LicensesToActivate.ElementAt(SelectedLicenseIndex);

            ProductActivationFinished = false;
        }

        public void CopyToClipboard()
        {
            // Puts the selected license's module name, license key and installation id on the
            // clipboard as serialized ProductActivationData; ApplyFromClipboard reads the same
            // type back and takes its ActivationKey.
            Clipboard.SetData(DataFormats.Text, Serialization.Serialize<ProductActivationData>(new ProductActivationData
            {
                ModuleName = SelectedLicense.ModuleName,
                LicenseKey = SelectedLicense.LicenseKey,
                InstallationId = SelectedLicense.InstallationId
            }));
        }
        public void ApplyFromClipboard()
        {
            var data = Clipboard.GetText();
            try
            {
                // Clipboard text that is not XML, or does not deserialize, falls through to the
                // catch.
                ProductActivationData activationData = Serialization.Deserialize<ProductActivationData>(XElement.Parse(data));
                MaskedTextBoxActivationKey.Text = activationData.ActivationKey;
            }
            catch (Exception)
            {
                // The raw clipboard text is used as the key, and the TextChanged handler decides
                // whether it is valid.
                MaskedTextBoxActivationKey.Text = data;
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Going through the property setter unhooks TextChanged, so the control no longer
                // holds a reference to this view model.
                if (MaskedTextBoxActivationKey is not null) MaskedTextBoxActivationKey = null;
            }
            _disposed = true;
        }
        #endregion
    }
}
