/*
 * Holds the license values passed between the host's licensing handlers, the licensing wizard and
 * the validator. The constructors that take identifiers upper-case them, so later byte conversion
 * always sees one letter case. The wizard is shown by default unless the five-argument constructor
 * says otherwise.
 */
using System;

namespace DORLELIO.Licensing
{
    public class LicenseData
    {
        /// <summary>
        /// When true, an invalid license makes Validate open the licensing wizard; when false,
        /// Validate reports a failure instead.
        /// </summary>
        public bool ShowLicensingWizard
        {
            get;
            set;
        }

        public string Application
        {
            get;
            set;
        }

        public string InstallationId
        {
            get;
            set;
        }

        public string LicenseId
        {
            get;
            set;
        }

        public string ActivationKey
        {
            get;
            set;
        }

        public LicenseData()
        {
            this.ShowLicensingWizard = true;
            this.Application = String.Empty;
            // Without arguments, the three identifiers start as space-filled strings of differing
            // fixed lengths, and the application name starts empty.
            this.InstallationId = "                ";
            this.LicenseId = "            ";
            this.ActivationKey = "        ";
        }

        public LicenseData(string installationId, string licenseId, string activationKey)
        {
            this.ShowLicensingWizard = true;
            this.Application = String.Empty;
            // Each identifier argument must be non-null, because ToUpper is called on it; the
            // application name, where given, is stored unchanged.
            this.InstallationId = installationId.ToUpper();
            this.LicenseId = licenseId.ToUpper();
            this.ActivationKey = activationKey.ToUpper();
        }

        public LicenseData(string application, string installationId, string licenseId, string activationKey)
        {
            this.ShowLicensingWizard = true;
            this.Application = application;
            this.InstallationId = installationId.ToUpper();
            this.LicenseId = licenseId.ToUpper();
            this.ActivationKey = activationKey.ToUpper();
        }

        public LicenseData(string application, string installationId, string licenseId, string activationKey, bool showLicensingWizard)
        {
            this.ShowLicensingWizard = showLicensingWizard;
            this.Application = application;
            this.InstallationId = installationId.ToUpper();
            this.LicenseId = licenseId.ToUpper();
            this.ActivationKey = activationKey.ToUpper();
        }
    }
}
