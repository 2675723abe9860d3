/*
 * Provides three pages of a WinForms licensing wizard and a dialog that fetches an activation key
 * over HTTP. The wizard calls each page's SetPage override with its Next button and the shared
 * licence data. The EULA and finish pages fill a read-only rich text box and enable Next. The
 * licence data page keeps both references and enables Next again only after a complete licence id
 * validates. The activation dialog sends its request when it loads and reports the outcome through
 * DialogResult and ActivationKey.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using DORLELIO.Licensing.Properties;

// Plain forms of the legacy WinForms wizard's pages that the first commit lacks (FormLicensingWizard uses them).
namespace DORLELIO.Licensing
{
    internal class WizardPanelEula : WizardPanel
    {
        private readonly RichTextBox richTextBoxDescription = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };

        public WizardPanelEula()
        {
            Controls.Add(richTextBoxDescription);
        }

        public override void SetPage(ref Button nextStateButton, ref LicenseData data)
        {
            // The agreement is read from the application's base directory. When the file is
            // missing, the box keeps whatever it held and Next is still enabled.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GreenLicenseAgreement.rtf");
            if (File.Exists(path))
                richTextBoxDescription.LoadFile(path);
            nextStateButton.Enabled = true;
        }
    }

    internal class WizardPanelLicenseData : WizardPanel
    {
        /// <summary>
        /// With ExcludePromptAndLiterals, Text holds only the typed characters, so a full entry
        /// such as ABCD-EFGH-JKLM reads as ABCDEFGHJKLM, twelve characters, which is the length the
        /// change handler checks for.
        /// </summary>
        private readonly MaskedTextBox maskedTextBoxLicenseId = new MaskedTextBox { Dock = DockStyle.Top, Mask = "AAAA-AAAA-AAAA", TextMaskFormat = MaskFormat.ExcludePromptAndLiterals };
        private readonly Label labelState = new Label { Dock = DockStyle.Top, AutoSize = true };
        /// <summary>
        /// Both fields are set by SetPage; until then the change handler returns at once.
        /// </summary>
        private LicenseData _licenseData;
        private Button _nextStateButton;

        public WizardPanelLicenseData()
        {
            Controls.Add(labelState);
            Controls.Add(maskedTextBoxLicenseId);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = Resources.WizardStepLicenseDataLicenseKey });
            maskedTextBoxLicenseId.TextChanged += maskedTextBoxLicenseId_TextChanged;
        }

        public override void SetPage(ref Button nextStateButton, ref LicenseData data)
        {
            // Both references are stored before Text is assigned, because assigning Text can raise
            // TextChanged, and the handler needs them to validate a prefilled licence id straight
            // away.
            _licenseData = data;
            _nextStateButton = nextStateButton;
            maskedTextBoxLicenseId.Text = data.LicenseId;
        }

        /// <summary>
        /// A complete licence id gets this machine's installation id from the validator (status 42 asks for it).
        /// </summary>
        private void maskedTextBoxLicenseId_TextChanged(object sender, EventArgs e)
        {
            if (_licenseData == null)
                return;
            // Next is disabled on every edit and is enabled again only after a full id validates,
            // so a partial or rejected id holds the wizard on this page.
            _nextStateButton.Enabled = false;
            if (maskedTextBoxLicenseId.Text.Length != 12)
                return;
            byte[] installationId = new byte[8];
            ushort status = 42;
            // status goes in by ref and is overwritten by the check. Any non-zero value afterwards
            // counts as invalid, and installationId is read back only when status is zero.
            pmslicense.IsValid(_licenseData.Application, pmslicense.StringToByteArray(maskedTextBoxLicenseId.Text), installationId, ref status);
            if (status != 0)
            {
                labelState.ForeColor = Color.Red;
                labelState.Text = Resources.WizardStepLicenseDataLicenseKeyInvalid;
                return;
            }
            // Only a validated id is written into the shared data, together with the installation
            // id converted to text.
            _licenseData.LicenseId = maskedTextBoxLicenseId.Text;
            _licenseData.InstallationId = pmslicense.ByteArrayToString(installationId);
            labelState.Text = string.Empty;
            _nextStateButton.Enabled = true;
        }
    }

    internal class WizardPanelFinish : WizardPanel
    {
        private readonly RichTextBox richTextBoxDescription = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };

        public WizardPanelFinish()
        {
            Controls.Add(richTextBoxDescription);
        }

        public override void SetPage(ref Button nextStateButton, ref LicenseData data)
        {
            richTextBoxDescription.Rtf = Resources.RtfFinish;
            nextStateButton.Enabled = true;
        }
    }

    /// <summary>
    /// Asks the activation server (UI.ViewModels.ProductActivationViewModel.ActivationServerURL) for the
    /// activation key of a licence id and installation id.
    /// </summary>
    internal class FormOnlineActivation : Form
    {
        private readonly string _licenseId;
        private readonly string _installationId;

        public FormOnlineActivation(string licenseId, string installationId)
        {
            _licenseId = licenseId;
            _installationId = installationId;
            Text = Resources.MessageAutomaticActivationErrorTitle;
            // The request runs in Load, so it starts when the form is shown and reads the static
            // address at that moment, not at construction.
            Load += (s, e) => Activate(UI.ViewModels.ProductActivationViewModel.ActivationServerURL);
        }

        public string ActivationKey { get; private set; }

        private void Activate(string activationServerURL)
        {
            try
            {
                // The address is concatenated as given, so ActivationServerURL needs its trailing
                // '/'. A null or unusable address makes the request throw, which lands in the
                // catch below.
                using (var response = (HttpWebResponse)WebRequest.Create(activationServerURL + @"api\ProductActivation\Get?licenseKey=" + _licenseId + @"&installationId=" + _installationId).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    // The reply is read line by line: a first line of OK is followed by the key on
                    // the second line. A first line of NOT_FOUND, or any other text, gets an error
                    // box and ends as Cancel.
                    string line = reader.ReadLine();
                    if (line == "OK")
                    {
                        ActivationKey = reader.ReadLine();
                        // Setting DialogResult closes a form shown with ShowDialog; the return
                        // skips the Cancel below.
                        DialogResult = DialogResult.OK;
                        return;
                    }
                    MessageBox.Show(line == "NOT_FOUND" ? Resources.MessageAutomaticActivationLicenseNotFound : Resources.MessageAutomaticActivationFatalError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
                // Any exception from the request or from reading the reply shows this message.
                MessageBox.Show(Resources.MessageAutomaticActivationConfigurationError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            DialogResult = DialogResult.Cancel;
        }
    }
}
