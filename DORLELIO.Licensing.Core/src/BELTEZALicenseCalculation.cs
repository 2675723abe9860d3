/*
 * Builds an 8-byte installation identifier from a module name and selected machine attributes, or
 * from a USB drive serial, mixed with a 6-byte license key. It masks that identifier with an MD5
 * of the module name and derives a 4-byte activation key from the masked identifier and the
 * license key. Validate recomputes the activation key and compares it with the supplied one.
 * ParseLicenseKeyText turns 12 hex characters into the 6 license-key bytes the other methods
 * index. The shared SelectedCharacteristics field decides which machine attributes feed the
 * identifier, so changing it changes every identifier computed afterward.
 */
using DORLELIO.Licensing.Core.Helper;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

using AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO;
using DFOIOELIAOOOMAFBOJHMKEADJPGAKEHEHNMP;

namespace DORLELIO.Licensing.Core
{
    public static class BELTEZALicenseCalculation
    {
        /// <summary>
        /// Runs before any static member is first used, so SelectedCharacteristics starts at
        /// MARv1Default until a caller overwrites it.
        /// </summary>
        static BELTEZALicenseCalculation()
        {
            INDMGCNBBMNKKLCALEFBNHNGJBMHKOHGGLGI.SLV0fFIsptsZtjvFft17();
            SelectedCharacteristics = HardwareCharacteristics.MARv1Default;
        }
        /// <summary>
        /// Flags read by the two-argument GetInstallationId on every call; a change applies to all
        /// later calls.
        /// </summary>
        public static HardwareCharacteristics SelectedCharacteristics;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Byte[] GetMD5Hash(String source)
        {
            if (source == null)
            {
                throw new ArgumentException(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(374));
            }
            // Text is hashed as UTF-16 little-endian bytes (Encoding.Unicode), so the same text
            // encoded as UTF-8 gives a different digest.
            return BELTEZALicenseCalculation.GetMD5Hash(Encoding.Unicode.GetBytes(source));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Byte[] GetMD5Hash(Byte[] source)
        {
            if (source == null)
            {
                throw new ArgumentException(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(374));
            }
            using (MD5 md5 = MD5.Create())
            {
                // MD5 always yields 16 bytes; the callers below index positions 0 to 15 of it.
                return md5.ComputeHash(source);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Byte[] GetMaskInstallationIdWithApplicationName(Byte[] installationId, String moduleName)
        {
            // Output byte i is installationId[i] XOR mD[i] XOR mD[15-i], pairing the digest's
            // front half with its mirrored back half; for example, mD[0]=0x12 and mD[15]=0x34 give
            // mask 0x26, turning 0xFF into 0xD9. Only the first 8 input bytes are read, and a
            // shorter array throws IndexOutOfRangeException. XOR undoes itself, so masking twice
            // with the same module name restores the input.
            Byte[] array = new Byte[8];
            Byte[] mD = BELTEZALicenseCalculation.GetMD5Hash(moduleName);
            array[0] = (Byte)(installationId[0] ^ (mD[0] ^ mD[15]));
            array[1] = (Byte)(installationId[1] ^ (mD[1] ^ mD[14]));
            array[2] = (Byte)(installationId[2] ^ (mD[2] ^ mD[13]));
            array[3] = (Byte)(installationId[3] ^ (mD[3] ^ mD[12]));
            array[4] = (Byte)(installationId[4] ^ (mD[4] ^ mD[11]));
            array[5] = (Byte)(installationId[5] ^ (mD[5] ^ mD[10]));
            array[6] = (Byte)(installationId[6] ^ (mD[6] ^ mD[9]));
            array[7] = (Byte)(installationId[7] ^ (mD[7] ^ mD[8]));
            return array;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Byte[] GetInstallationId(String moduleName, Byte[] licenseKey)
        {
            // Used only to log how long identifier collection took.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // Attributes are appended in a fixed order, each after the same separator;
                // reordering them or changing the separator changes the hash and so every
                // installation identifier.
                StringBuilder stringBuilder = new StringBuilder(128);
                stringBuilder.Append(moduleName);
                if ((SelectedCharacteristics & HardwareCharacteristics.Hostname) == HardwareCharacteristics.Hostname)
                {
                    String hostname = SystemInformation.GetHostname();
                    stringBuilder.Append(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(424));
                    stringBuilder.Append(hostname);
                }
                if ((SelectedCharacteristics & HardwareCharacteristics.BIOSSerialNumber) == HardwareCharacteristics.BIOSSerialNumber)
                {
                    String biosSerialNumber = SystemInformation.GetBIOSSerialNumber();
                    stringBuilder.Append(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(424));
                    stringBuilder.Append(biosSerialNumber);
                }
                if ((SelectedCharacteristics & HardwareCharacteristics.BIOSCharacteristics) == HardwareCharacteristics.BIOSCharacteristics)
                {
                    String biosCharacteristics = SystemInformation.GetBIOSCharacteristics();
                    stringBuilder.Append(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(424));
                    stringBuilder.Append(biosCharacteristics);
                }
                if ((SelectedCharacteristics & HardwareCharacteristics.HDDSerialNumber) == HardwareCharacteristics.HDDSerialNumber)
                {
                    String hddSerialNumber = SystemInformation.GetHDDSerialNumber();
                    stringBuilder.Append(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(424));
                    stringBuilder.Append(hddSerialNumber);
                }
                Byte[] md = BELTEZALicenseCalculation.GetMD5Hash(stringBuilder.ToString());
                // Each byte XORs one adjacent pair of digest bytes; bytes 1 and 6 carry no
                // license-key bits, and the other six take licenseKey[0] to [5] in order, so
                // licenseKey needs at least 6 bytes.
                return new Byte[]
                {
                    (Byte)(md[0] ^ md[1] ^ licenseKey[0]),
                    (Byte)(md[2] ^ md[3]),
                    (Byte)(md[4] ^ md[5] ^ licenseKey[1]),
                    (Byte)(md[6] ^ md[7] ^ licenseKey[2]),
                    (Byte)(md[8] ^ md[9] ^ licenseKey[3]),
                    (Byte)(md[10] ^ md[11] ^ licenseKey[4]),
                    (Byte)(md[12] ^ md[13]),
                    (Byte)(md[14] ^ md[15] ^ licenseKey[5])
                };
            }
            finally
            {
                // Runs on success and on exceptions, so the trace is written even when an
                // attribute read fails.
                stopwatch.Stop();
                Logging.LogTrace($"{LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(432)}{LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(470)}{licenseKey.FormatLicenseKey()}{LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(484)}{stopwatch.Elapsed}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Byte[] GetInstallationId(String moduleName, Byte[] licenseKey, String usbDriveSerialNumber)
        {
            // Ignores moduleName and SelectedCharacteristics; the result depends only on the drive
            // serial and license key, with the same byte layout as the other overload.
            Byte[] mD = BELTEZALicenseCalculation.GetMD5Hash(usbDriveSerialNumber);
            return new Byte[]
            {
                (Byte)(mD[0] ^ mD[1] ^ licenseKey[0]),
                (Byte)(mD[2] ^ mD[3]),
                (Byte)(mD[4] ^ mD[5] ^ licenseKey[1]),
                (Byte)(mD[6] ^ mD[7] ^ licenseKey[2]),
                (Byte)(mD[8] ^ mD[9] ^ licenseKey[3]),
                (Byte)(mD[10] ^ mD[11] ^ licenseKey[4]),
                (Byte)(mD[12] ^ mD[13]),
                (Byte)(mD[14] ^ mD[15] ^ licenseKey[5])
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean Validate(String moduleName, Byte[] licenseKey, Byte[] activationKey, Byte[] installationIdBinary = null)
        {
            Byte[] array;
            Boolean result;
            try
            {
                if (activationKey == null)
                {
                    // A null activation key counts as valid without any calculation.
                    return true;
                }
                Byte[] installationId = installationIdBinary;
                if (installationId == null)
                {
                    // Without a supplied identifier, one is computed and masked the same way
                    // Activate stores InstallationIdBinary, so both paths feed
                    // GenerateActivationKey the same bytes.
                    installationId = BELTEZALicenseCalculation.GetMaskInstallationIdWithApplicationName(BELTEZALicenseCalculation.GetInstallationId(moduleName, licenseKey), moduleName);
                }
                array = BELTEZALicenseCalculation.GenerateActivationKey(moduleName, installationId, licenseKey);
                // Only the first 4 bytes are compared; an activation key shorter than 4 throws,
                // which the catch turns into false.
                result = activationKey[0] == array[0]
                    && activationKey[1] == array[1]
                    && activationKey[2] == array[2]
                    && activationKey[3] == array[3];
            }
            catch (Exception ex)
            {
                // Any failure, such as a short array or a failed attribute read, is logged and
                // reported as invalid.
                Logging.LogError(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(496), ex);
                result = false;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Byte[] GenerateActivationKey(String moduleName, Byte[] installationId, Byte[] licenseKey)
        {
            // The stored identifier is already masked, so this second mask restores the unmasked
            // bytes before hashing.
            Byte[] maskedInstallationId = BELTEZALicenseCalculation.GetMaskInstallationIdWithApplicationName(installationId, moduleName);
            Byte[] array = new Byte[4];
            // 14-byte hash input: 8 identifier bytes at offsets 0 to 7, then the 6 license-key
            // bytes at offsets 8 to 13.
            Byte[] array3 = new Byte[14];
            Array.Copy(maskedInstallationId, array3, 8);
            Array.Copy(licenseKey, 0, array3, 8, 6);
            Byte[] mD = BELTEZALicenseCalculation.GetMD5Hash(array3);
            // Byte 0 XORs digest bytes 0 to 3, byte 2 XORs 4 to 7, byte 1 is mD[3]^mD[5], and byte
            // 3 XORs 8 to 11; digest bytes 12 to 15 are unused.
            array[0] = (Byte)(mD[0] ^ mD[1] ^ (mD[2] ^ mD[3]));
            array[2] = (Byte)(mD[4] ^ mD[5] ^ (mD[6] ^ mD[7]));
            array[1] = (Byte)(mD[3] ^ mD[5]);
            array[3] = (Byte)(mD[8] ^ mD[9] ^ (mD[10] ^ mD[11]));
            return array;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Byte[] ParseLicenseKeyText(String licenseKeyText)
        {
            // Whitespace-only text is rejected first. The length check does not trim, so padded
            // text fails it.
            if (String.IsNullOrEmpty(licenseKeyText) || licenseKeyText.Trim().Length == 0)
            {
                throw new ArgumentException(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(548));
            }
            if (licenseKeyText.Length != 12)
            {
                throw new ArgumentException(LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(648));
            }
            // Each pair is parsed as hex in either case; "0A1B2C3D4E5F" gives 0x0A, 0x1B, 0x2C,
            // 0x3D, 0x4E, 0x5F, and a non-hex pair throws FormatException.
            return new Byte[]
            {
                Convert.ToByte(licenseKeyText.Substring(0, 2), 16),
                Convert.ToByte(licenseKeyText.Substring(2, 2), 16),
                Convert.ToByte(licenseKeyText.Substring(4, 2), 16),
                Convert.ToByte(licenseKeyText.Substring(6, 2), 16),
                Convert.ToByte(licenseKeyText.Substring(8, 2), 16),
                Convert.ToByte(licenseKeyText.Substring(10, 2), 16)
            };
        }
    }
}
