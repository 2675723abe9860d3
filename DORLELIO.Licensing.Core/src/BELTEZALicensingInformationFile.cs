using System.Collections.Generic;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Class that describes license file for client
    /// </summary>
    public class BELTEZALicensingInformationFile
    {
        /// <summary>
        /// Full path to the file
        /// </summary>
        public string FullPath { get; set; }
        /// <summary>
        /// Drives
        /// </summary>
        public List<BELTEZALicensingInformationDongle> Dongles { get; set; }
        /// <summary>
        /// Called from the linking pass to record which dongle decrypts this file. Dongles must be
        /// set before this runs.
        /// </summary>
        internal void Add(BELTEZALicensingInformationDongle dongle)
        {
            Dongles.Add(dongle);
        }
    }
}
