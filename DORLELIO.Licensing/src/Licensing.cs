/*
 * Checks whether the application is licensed and lets the host supply and receive license data
 * through three delegates. Validate builds default license data and passes it to the
 * before-handler. It converts the identifiers to bytes and calls pmslicense.IsValid twice: first
 * with a status seed that must come back as zero, then to validate the license. An invalid license
 * either runs the licensing wizard and revalidates its result, or throws. Success ends in the
 * after-handler, and every failure goes to the failed-handler and returns false.
 */
using System;
using System.Windows.Forms;

namespace DORLELIO.Licensing
{
    public sealed class Licensing
    {
        private string _applicationName;
        private BeforeLicensing _beforeLicensingHandler;
        private AfterLicensing _afterLicensingHandler;
        private FailedLicensing _failedLicensingHandler;

        public Licensing(BeforeLicensing beforeLicensingHandler, AfterLicensing afterLicensingHandler, FailedLicensing failedLicensingHandler)
        {
            // The name defaults to the WinForms product name and is copied into
            // LicenseData.Application before the before-handler runs.
            _applicationName = Application.ProductName;
            _beforeLicensingHandler = beforeLicensingHandler;
            _afterLicensingHandler = afterLicensingHandler;
            _failedLicensingHandler = failedLicensingHandler;
        }

        public Licensing(string application, BeforeLicensing beforeLicensingHandler, AfterLicensing afterLicensingHandler, FailedLicensing failedLicensingHandler)
        {
            _applicationName = application;
            _beforeLicensingHandler = beforeLicensingHandler;
            _afterLicensingHandler = afterLicensingHandler;
            _failedLicensingHandler = failedLicensingHandler;
        }

        public bool Validate()
        {
            // Called first so that the wizard and the message box are drawn with visual styles.
            Application.EnableVisualStyles();

            try
            {
                string application;

                byte[] LicenseId = new byte[6];
                byte[] InstallationId = new byte[8];
                byte[] ActivationKey = new byte[3];

                ushort Status =0;
                bool Valid = false;

                LicenseData LicenseData = new LicenseData();
                LicenseData.Application = _applicationName;

                // The handler gets the object by reference, so it may edit its fields or
                // substitute a new instance; all later steps read whatever it leaves.
                _beforeLicensingHandler(ref LicenseData);

                application = LicenseData.Application;
                LicenseId = pmslicense.StringToByteArray(LicenseData.LicenseId);
                ActivationKey = pmslicense.StringToByteArray(LicenseData.ActivationKey);
                
                // A converted array shorter than six bytes is replaced, not padded, with a
                // zero-filled six-byte array; longer arrays are kept, and the activation key
                // follows the same rule at three bytes.
                if (LicenseId.Length<6)
                {
                    LicenseId = new byte[6];
                }

                if (ActivationKey.Length < 3)
                {
                    ActivationKey = new byte[3];
                }
                
                // Compute the installation id
                Status = 42;
                // The InstallationId buffer is passed here with Status preset; any nonzero status
                // afterwards ends validation, and this call's Valid result is overwritten by the
                // next call.
                Valid = pmslicense.IsValid(application, LicenseId, InstallationId, ref Status);

                if (Status != 0)
                {
                    _failedLicensingHandler(new Exception("Can't generate an installation id. Please contact the support."));

                    return false;
                }

                // Validate license data
                Status = 1337;
                Valid = pmslicense.IsValid(application, LicenseId, ActivationKey, ref Status);

                // Statuses 0, 14, 15 and 16 are all accepted here, and any other value fails;
                // whether the license itself holds is decided by Valid.
                if (Status != 0 && Status != 14 && Status != 15 && Status != 16)
                {
                    _failedLicensingHandler(new Exception("Can't validate the license data. Please contact the support."));

                    return false;
                }

                if (!Valid)
                {
                    if (LicenseData.ShowLicensingWizard)
                    {
                        // The wizard starts from fresh default data that carries only the
                        // configured application name, not the data from the before-handler.
                        LicenseData licenseData = new LicenseData();
                        licenseData.Application = _applicationName; 

                        using (FormLicensingWizard f = new FormLicensingWizard(licenseData))
                        {
                            if (f.ShowDialog() != DialogResult.OK)
                            {
                                MessageBox.Show("The application won't start unlike the licensing process is completed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // Cancelling the wizard shows a message and then reports an
                                // exception with no message to the failed-handler.
                                _failedLicensingHandler(new Exception());

                                return false;
                            }

                            LicenseData = f.LicenseData;

                            LicenseId = pmslicense.StringToByteArray(LicenseData.LicenseId);
                            ActivationKey = pmslicense.StringToByteArray(LicenseData.ActivationKey);

                            if (LicenseId.Length < 6)
                            {
                                LicenseId = new byte[6];
                            }

                            if (ActivationKey.Length < 3)
                            {
                                ActivationKey = new byte[3];
                            }

                            Status = 1337;
                            Valid = pmslicense.IsValid(LicenseData.Application, LicenseId, ActivationKey, ref Status);

                            // After the wizard, both checks must pass together: the license must
                            // be valid and the status must be one of the accepted values.
                            if (!Valid || (Status != 0 && Status != 14 && Status != 15 && Status != 16))
                            {
                                _failedLicensingHandler(new Exception("Can't validate the license data. Please contact the support."));

                                return false;
                            }

                            _afterLicensingHandler(LicenseData);

                            return true;
                        }
                    }
                    else
                    {
                        // This exception is caught below, so the caller sees the failed-handler
                        // called and false returned, not a throw.
                        throw new Exception("License invalid! Invoking licensing wizard is not allowed ().");
                    }
                }
                else
                {
                    _afterLicensingHandler(LicenseData);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the handlers, the byte conversion, IsValid or the wizard all end
                // here.
                _failedLicensingHandler(ex);

                return false;
            }
        }
    }
}
