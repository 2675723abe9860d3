/*
 * Collects the licences for a module that match on name, version range and validity. They come
 * either from the single licence string given to the constructor or from every licence file in the
 * shared licence directory. ReadLicenseFiles yields each file paired with the dongle drive it is
 * bound to, or with null. GetActiveLicenses skips files that failed to decrypt and filters the
 * licences of the rest. The string and the directory are never combined.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Finds the active licences of a module: from the licence string it was given, else from the licence
    /// files in <see cref="LicenseDirectory"/>. A dongle licence counts only from a file that a present dongle
    /// decrypts; any other needs the activation key of this machine.
    /// </summary>
    public class BELTEZALicenseProvider
    {
        /// <summary>
        /// This setter is static, so changing it redirects every provider in the process, including
        /// ones that already exist.
        /// </summary>
        public static string LicenseDirectory { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.CompanyFolder, Constants.LicensingFolder);

        /// <summary>
        /// When this is null or empty, licences come from the directory.
        /// </summary>
        private readonly string _licenseData;

        public BELTEZALicenseProvider(string licenseData = null)
        {
            _licenseData = licenseData;
        }

        public List<BELTEZALicense> GetActiveLicenses(BELTEZAModule module) =>
            GetActiveLicenses(module.ModuleName, false, module.MinVersion, module.MaxVersion);

        public List<BELTEZALicense> GetActiveLicenses(string moduleName, bool ignoreSuffix)
        {
            BELTEZAModule anyVersion = new BELTEZAModule(moduleName, false);
            return GetActiveLicenses(moduleName, ignoreSuffix, anyVersion.MinVersion, anyVersion.MaxVersion);
        }

        /// <summary>
        /// The version test matches when the two ranges overlap. For example, a licence for 2.0–3.0
        /// and a query for 3.0–4.0 match because 2.0 &lt;= 4.0 and 3.0 &lt;= 3.0.
        /// </summary>
        private List<BELTEZALicense> GetActiveLicenses(string moduleName, bool ignoreSuffix, Version minVersion, Version maxVersion)
        {
            var active = new List<BELTEZALicense>();
            // ReadLicenseFiles is an iterator, so each file is read and decrypted only when the
            // loop reaches it.
            foreach (var (file, dongle) in ReadLicenseFiles())
            {
                if (file.CryptoErrorOccurred)
                    continue;
                // A dongle licence counts only if its file was paired with a dongle. Any other
                // licence needs an activation key that Validate accepts for its module name and
                // licence key.
                active.AddRange(file.Licenses.Where(license =>
                    license.CompareModuleName(moduleName, ignoreSuffix)
                    && license.MinVersion <= maxVersion && minVersion <= license.MaxVersion
                    && license.ValidUntil >= DateTime.UtcNow && license.LastStop <= DateTime.UtcNow
                    && (license.IsDongleLicense
                        ? dongle != null
                        : license.ActivationKeyBinary != null && BELTEZALicenseCalculation.Validate(license.ModuleName, license.LicenseKeyBinary, license.ActivationKeyBinary))));
            }
            Logging.LogDebug($"{active.Count} active licence(s) for {moduleName}");
            return active;
        }

        private IEnumerable<(BELTEZALicenseFile, DriveInfoBase)> ReadLicenseFiles()
        {
            // The licence string takes precedence: neither the directory nor any dongle is
            // consulted. Its dongle is null, so dongle licences from a string never count.
            if (!string.IsNullOrEmpty(_licenseData))
            {
                yield return (new BELTEZALicenseFile(_licenseData, true), null);
                yield break;
            }
            // A missing directory yields nothing, so the caller returns an empty list.
            if (!Directory.Exists(LicenseDirectory))
                yield break;

            var information = new BELTEZALicensingInformation
            {
                Files = Directory.GetFiles(LicenseDirectory, Constants.LicenseFileSearchPattern)
                    .Select(path => new BELTEZALicensingInformationFile { FullPath = path, Dongles = new List<BELTEZALicensingInformationDongle>() }).ToList(),
                Dongles = UsbDriveAccess.GetUsbDongles()
                    .Select(drive => new BELTEZALicensingInformationDongle { DriveInfo = drive, Files = new List<BELTEZALicensingInformationFile>() }).ToList()
            };
            // Create runs before the files' Dongles lists are read. Each list starts empty.
            information.Create();
            foreach (var file in information.Files)
            {
                // Only the first dongle listed for a file is used. If none is listed, the file is
                // decrypted without a hardware id.
                var dongle = file.Dongles.FirstOrDefault()?.DriveInfo;
                yield return (new BELTEZALicenseFile(file.FullPath, dongle?.HardwareId), dongle);
            }
        }
    }
}
