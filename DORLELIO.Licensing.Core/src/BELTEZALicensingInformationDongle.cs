using System.Collections.Generic;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Hardware dongle
    /// </summary>
    public class BELTEZALicensingInformationDongle
    {
        /// <summary>
        /// Drive info
        /// </summary>
        public DriveInfoBase DriveInfo { get; set; }
        /// <summary>
        /// Files
        /// </summary>
        public List<BELTEZALicensingInformationFile> Files { get; set; }

        /// <summary>
        /// Called from the linking pass to record the reverse side of the link. Files must be set
        /// before this runs.
        /// </summary>
        internal void Add(BELTEZALicensingInformationFile file)
        {
            Files.Add(file);
        }
    }
}
