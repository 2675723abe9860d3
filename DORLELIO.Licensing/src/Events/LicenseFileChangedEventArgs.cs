/*
 * Carries one string, set only by the constructor, to handlers of a license-file change event.
 */
using System;

namespace DORLELIO.Licensing.Events
{
    public class LicenseFileChangedEventArgs : EventArgs
    {
        public String CryptedLicenseFile { get; private set; }

        public LicenseFileChangedEventArgs(String cryptedLicenseFile)
        {
            this.CryptedLicenseFile = cryptedLicenseFile;
        }
    }
}
