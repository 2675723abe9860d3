/*
 * Pairs each license file with the first dongle whose hardware id opens it without a crypto error,
 * and records the link on both sides. Files, Dongles and each entry's own list must be non-null
 * before Create runs.
 */
using System.Collections.Generic;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Licensing information
    /// </summary>
    public class BELTEZALicensingInformation
    {
        /// <summary>
        /// Dongles
        /// </summary>
        public List<BELTEZALicensingInformationDongle> Dongles { get; set; }
        /// <summary>
        /// Files
        /// </summary>
        public List<BELTEZALicensingInformationFile> Files { get; set; }

        internal void Create()
        {
            foreach (var file in Files)
            {
                foreach (var drive in Dongles)
                {
                    BELTEZALicenseFile tmpFile = new BELTEZALicenseFile(file.FullPath, drive.DriveInfo.HardwareId);
                    // A crypto error means this dongle does not open the file, so the next dongle
                    // is tried.
                    if (tmpFile.CryptoErrorOccurred)
                        continue;
                    file.Add(drive);
                    drive.Add(file);
                    // Stopping here links each file to at most one dongle; a file that no dongle
                    // opens stays unlinked.
                    break;
                }
            }
        }
    }
}
