using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// A licence file (*.lic) or licence string: the licences it holds, encrypted with the product's
    /// licence file key (bound to a dongle's hardware id for dongle files). That key is hidden in the
    /// product as a hidden string and is not held here: no file or string decrypts
    /// (<see cref="CryptoErrorOccurred"/>) and none is written (<see cref="SaveToString"/> gives null).
    /// </summary>
    public class BELTEZALicenseFile
    {
        public BELTEZALicenseFile(List<BELTEZALicense> licenses)
        {
            Licenses = licenses;
        }

        public BELTEZALicenseFile(string path)
            : this(path, (string)null)
        {
        }

        public BELTEZALicenseFile(string path, string hardwareId)
        {
            try
            {
                Load(File.ReadAllText(path), hardwareId);
            }
            catch (Exception ex)
            {
                Logging.LogError($"Cannot read licence file '{path}'", ex);
                CryptoErrorOccurred = true;
            }
        }

        public BELTEZALicenseFile(string cryptedLicenseFile, bool isLicenseString)
        {
            try
            {
                Load(isLicenseString ? cryptedLicenseFile : File.ReadAllText(cryptedLicenseFile), null);
            }
            catch (Exception ex)
            {
                Logging.LogError("Cannot read licence data", ex);
                CryptoErrorOccurred = true;
            }
        }

        public List<BELTEZALicense> Licenses { get; } = new List<BELTEZALicense>();

        public bool CryptoErrorOccurred { get; private set; }

        public string SaveToString()
        {
            Logging.LogError("Cannot write licence data", new CryptographicException("The licence file key is not available."));
            CryptoErrorOccurred = true;
            return null;
        }

        private static void Load(string cryptedLicenseFile, string hardwareId)
        {
            Convert.FromBase64String(cryptedLicenseFile.Trim());
            throw new CryptographicException("The licence file key is not available.");
        }
    }
}
