using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.Core.Events
{
    /// <summary>
    /// Provides data for the LicenseFileChanged event.
    /// </summary>
    public class LicenseFileChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the encrypted license data.
        /// </summary>
        public string CryptedLicenseFile { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
