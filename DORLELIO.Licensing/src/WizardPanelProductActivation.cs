/*
 * Wizard page that shows the application, license id and installation id from the given license
 * data, then checks the activation key the user types or gets online. SetPage must run first,
 * because the key check uses the data and next button it stores. Only a key that passes validation
 * enables that button and is written back as the data's activation key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using DORLELIO.Licensing.Properties;


namespace DORLELIO.Licensing
{
    internal partial class WizardPanelProductActivation : WizardPanel
    {
        private LicenseData _licenseData;
        /// <summary>
        /// The wizard's next button, stored in SetPage and switched on or off by the key check.
        /// </summary>
        private Button _nextStateButton;

        public LicenseData LicenseData
        {
            get { return _licenseData; }
        }


        public WizardPanelProductActivation()
        {

            InitializeComponent();
        }

        public override void SetPage(ref Button nextStateButton, ref LicenseData data)
        {
            _licenseData = data;

            this.richTextBoxDescription.Rtf = Resources.RtfProductActivation;

            this.textBoxApplicationName.Text = LicenseData.Application;
            this.maskedTextBoxLicenseId.Text = _licenseData.LicenseId;
            this.maskedTextBoxInstallationId.Text = _licenseData.InstallationId;

            _nextStateButton = nextStateButton;

            //this is a hack, but it works
            maskedTextBoxActivationKey.Text = "F";
            // Changing Text twice makes TextChanged run even if the box was already empty, so the
            // page starts with a red state label and the next button disabled.
            maskedTextBoxActivationKey.Text = string.Empty;
        }


        private void richTextBoxDescription_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(e.LinkText);
        }

        private void maskedTextBoxActivationKey_TextChanged(object sender, EventArgs e)
        {
            // Text leaves out the mask's dashes, so a full key such as AB-CDE-FGH gives ABCDEFGH,
            // length 8; a partial key goes to the else branch.
            if (maskedTextBoxActivationKey.Text.Length == 8)
            {
                ushort tvalue = 1337;
                string app = this.LicenseData.Application;
                byte[] lid = pmslicense.StringToByteArray(_licenseData.LicenseId);
                byte[] aid = pmslicense.StringToByteArray(maskedTextBoxActivationKey.Text);

                if (pmslicense.IsValid(app, lid, aid, ref tvalue))
                {
                    _licenseData.ActivationKey = pmslicense.ByteArrayToString(aid);

                    labelState.ForeColor = Color.Green;
                    labelState.Text = "The activation key match.";

                    _nextStateButton.Enabled = true;
                } else
                {
                    labelState.ForeColor = Color.Red;
                    labelState.Text = "The activation key not match.";

                    _nextStateButton.Enabled = false;
                }
            } else
            {
                labelState.ForeColor = Color.Red;
                labelState.Text = "The activation key not match.";

                _nextStateButton.Enabled = false;
            }

                
        }

        private void buttonActivateAutomatically_Click(object sender, EventArgs e)
        {
            using (FormOnlineActivation f = new FormOnlineActivation(_licenseData.LicenseId, _licenseData.InstallationId))
            {
                if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Setting Text raises TextChanged, so an online key gets the same check as a
                    // typed one.
                    maskedTextBoxActivationKey.Text = f.ActivationKey;
                }
            }
        }
    }
}
