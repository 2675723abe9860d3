/*
 * Derives machine-bound installation ids and activation keys from MD5 hashes, and parses license
 * key text. GetInstallationId hashes the module name plus the hardware values selected by the
 * shared SelectedCharacteristics flags, then folds the 16-byte hash and the six license key bytes
 * into eight bytes. That id is XOR-masked with a hash of the module name, and
 * GenerateActivationKey hashes it together with the license key into four bytes. Validate repeats
 * the same chain on the current machine and compares the result, so issuing and checking must use
 * the same flags and module name.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DORLELIO.Licensing
{
  public static class BELTEZALicenseCalculation
  {
    /// <summary>
    /// Static and writable, so changing it affects every later id computed in the process. An
    /// activation key only validates under the same flags it was generated with.
    /// </summary>
    public static HardwareCharacteristics SelectedCharacteristics = HardwareCharacteristics.MARv1Default;

    public static byte[] GetMD5Hash(string source)
    {
      if (source == null)
      {
        throw new ArgumentException("source must be not null");
      }

      // Encoding.Unicode gives UTF-16 little-endian bytes, so the same text hashes differently
      // than it would as UTF-8.
      byte[] bytes = Encoding.Unicode.GetBytes(source);
      return GetMD5Hash(bytes);
    }

    public static byte[] GetMD5Hash(byte[] source)
    {
      if (source == null)
      {
        throw new ArgumentException("source must be not null");
      }

      // Use input bytes to calculate MD5 hash
      using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
      {
        // MD5 always yields 16 bytes, which the folding code below indexes as 0 to 15.
        byte[] hashBytes = md5.ComputeHash(source);
        return hashBytes;
      }
    }

    /// <summary>
    /// Byte i of the id is XORed with hash[i] ^ hash[15 - i] of the module name, so byte 0 uses
    /// hash bytes 0 and 15, and byte 7 uses bytes 7 and 8. XOR undoes itself, so masking twice with
    /// the same name restores the input. installationId must have at least eight bytes.
    /// </summary>
    public static byte[] GetMaskInstallationIdWithApplicationName(byte[] installationId, string moduleName)
    {
      // Mask the id with the application name.
      var maskedInstallationId = new byte[8];

      byte[] applicationNameHash = GetMD5Hash(moduleName);

      maskedInstallationId[0] = (byte)(installationId[0] ^ (applicationNameHash[0] ^ applicationNameHash[15]));
      maskedInstallationId[1] = (byte)(installationId[1] ^ (applicationNameHash[1] ^ applicationNameHash[14]));
      maskedInstallationId[2] = (byte)(installationId[2] ^ (applicationNameHash[2] ^ applicationNameHash[13]));
      maskedInstallationId[3] = (byte)(installationId[3] ^ (applicationNameHash[3] ^ applicationNameHash[12]));
      maskedInstallationId[4] = (byte)(installationId[4] ^ (applicationNameHash[4] ^ applicationNameHash[11]));
      maskedInstallationId[5] = (byte)(installationId[5] ^ (applicationNameHash[5] ^ applicationNameHash[10]));
      maskedInstallationId[6] = (byte)(installationId[6] ^ (applicationNameHash[6] ^ applicationNameHash[9]));
      maskedInstallationId[7] = (byte)(installationId[7] ^ (applicationNameHash[7] ^ applicationNameHash[8]));

      return maskedInstallationId;
    }

    public static byte[] GetInstallationId(string moduleName, byte[] licenseKey)
    {
      var baseString = new StringBuilder(128);

      // add various system information to the id
      baseString.Append(moduleName);

      // Values are appended in a fixed order, each after a "||" separator. Changing the order or
      // the flags changes the hash and therefore the id.
      if((SelectedCharacteristics & HardwareCharacteristics.Hostname) == HardwareCharacteristics.Hostname)
      {
        string hostname = SystemInformation.GetHostname();
        baseString.Append("||");
        baseString.Append(hostname);
      }

      if((SelectedCharacteristics & HardwareCharacteristics.BIOSSerialNumber) == HardwareCharacteristics.BIOSSerialNumber)
      {
        string bios = SystemInformation.GetBIOSSerialNumber();
        baseString.Append("||");
        baseString.Append(bios);
      }

      if((SelectedCharacteristics & HardwareCharacteristics.BIOSCharacteristics) == HardwareCharacteristics.BIOSCharacteristics)
      {
        string biosCharacteristics = SystemInformation.GetBIOSCharacteristics();
        baseString.Append("||");
        baseString.Append(biosCharacteristics);
      }

      if((SelectedCharacteristics & HardwareCharacteristics.HDDSerialNumber) == HardwareCharacteristics.HDDSerialNumber)
      {
        string hardDisk = SystemInformation.GetHDDSerialNumber();
        baseString.Append("||");
        baseString.Append(hardDisk);
      }

      // Folds adjacent hash byte pairs into eight bytes and mixes license key bytes 0 to 5 into
      // positions 0, 2, 3, 4, 5 and 7. Positions 1 and 6 depend only on the machine data.
      // licenseKey must have at least six bytes.
      byte[] hashBaseBytes = GetMD5Hash(baseString.ToString());
      var calculatedId = new byte[8];
      calculatedId[0] = (byte)(hashBaseBytes[0] ^ hashBaseBytes[1] ^ licenseKey[0]);
      calculatedId[1] = (byte)(hashBaseBytes[2] ^ hashBaseBytes[3]);
      calculatedId[2] = (byte)(hashBaseBytes[4] ^ hashBaseBytes[5] ^ licenseKey[1]);
      calculatedId[3] = (byte)(hashBaseBytes[6] ^ hashBaseBytes[7] ^ licenseKey[2]);
      calculatedId[4] = (byte)(hashBaseBytes[8] ^ hashBaseBytes[9] ^ licenseKey[3]);
      calculatedId[5] = (byte)(hashBaseBytes[10] ^ hashBaseBytes[11] ^ licenseKey[4]);
      calculatedId[6] = (byte)(hashBaseBytes[12] ^ hashBaseBytes[13]);
      calculatedId[7] = (byte)(hashBaseBytes[14] ^ hashBaseBytes[15] ^ licenseKey[5]);
      return calculatedId;
    }

    public static byte[] GetInstallationId(string moduleName, byte[] licenseKey, string usbDriveSerialNumber)
    {
            // add USB HDD-number to the id
            byte[] hashBaseBytes = GetMD5Hash(usbDriveSerialNumber);

      // Uses the same folding as the hardware overload, but the hash covers only the USB drive
      // serial number.
      var calculatedId = new byte[8];
      calculatedId[0] = (byte)(hashBaseBytes[0] ^ hashBaseBytes[1] ^ licenseKey[0]);
      calculatedId[1] = (byte)(hashBaseBytes[2] ^ hashBaseBytes[3]);
      calculatedId[2] = (byte)(hashBaseBytes[4] ^ hashBaseBytes[5] ^ licenseKey[1]);
      calculatedId[3] = (byte)(hashBaseBytes[6] ^ hashBaseBytes[7] ^ licenseKey[2]);
      calculatedId[4] = (byte)(hashBaseBytes[8] ^ hashBaseBytes[9] ^ licenseKey[3]);
      calculatedId[5] = (byte)(hashBaseBytes[10] ^ hashBaseBytes[11] ^ licenseKey[4]);
      calculatedId[6] = (byte)(hashBaseBytes[12] ^ hashBaseBytes[13]);
      calculatedId[7] = (byte)(hashBaseBytes[14] ^ hashBaseBytes[15] ^ licenseKey[5]);
      return calculatedId;
    }

    public static bool Validate(string moduleName, byte[] licenseKey, byte[] activationKey)
    {
      try
      {
        if (activationKey == null)
        {
          return true;
        }

        // Remask the installation id.
        var maskedInstallationId =
          GetMaskInstallationIdWithApplicationName(
            GetInstallationId(moduleName, licenseKey),
            moduleName);

        // Calculate the activation key from maskedInstallationId.
        byte[] calculatedActivationKey = GenerateActivationKey(
          moduleName,
          maskedInstallationId,
          licenseKey);

        // Compare calculated against passed.
        return
          activationKey[0] == calculatedActivationKey[0] &&
          activationKey[1] == calculatedActivationKey[1] &&
          activationKey[2] == calculatedActivationKey[2] &&
          activationKey[3] == calculatedActivationKey[3];
      }
      catch (Exception)
      {
        // Any exception counts as invalid. For example, a licenseKey shorter than six bytes or an
        // activationKey shorter than four throws an index error and ends here.
        return false;
      }
    }

    /// <summary>
    /// The installation id passed in is masked again first. Because XOR undoes itself, an id that
    /// is already masked, as Validate and Activate pass it, goes into the hash unmasked. Every
    /// caller must therefore pass the id in the same form. installationId needs at least eight
    /// bytes and licenseKey at least six, or Array.Copy throws.
    /// </summary>
    public static byte[] GenerateActivationKey(string moduleName, byte[] installationId, byte[] licenseKey)
    {
      // Mask the id with the application name.
      byte[] maskedInstallationId = GetMaskInstallationIdWithApplicationName(
        installationId,
        moduleName);

      var activationKey = new byte[4];

      // calculate a hashbase out of two components: masked id and
      // license key (6 bytes)
      var hashBase = new byte[14];
      Array.Copy(maskedInstallationId, hashBase, 8);
      Array.Copy(licenseKey, 0, hashBase, 8, 6);

      // calculate the activation key out of the hashbase
      byte[] hashBytes = GetMD5Hash(hashBase);
      // Each output byte depends only on the hash, so the order of these assignments does not
      // matter. Byte 1 uses just hash bytes 3 and 5.
      activationKey[0] = (byte)(hashBytes[0] ^ hashBytes[1] ^ (hashBytes[2] ^ hashBytes[3]));
      activationKey[2] = (byte)(hashBytes[4] ^ hashBytes[5] ^ (hashBytes[6] ^ hashBytes[7]));
      activationKey[1] = (byte)(hashBytes[3] ^ hashBytes[5]);
      activationKey[3] = (byte)(hashBytes[8] ^ hashBytes[9] ^ (hashBytes[10] ^ hashBytes[11]));

      return activationKey;
    }

    public static byte[] ParseLicenseKeyText(string licenseKeyText)
    {
      // Null, empty and whitespace-only text are rejected before the length check.
      if (string.IsNullOrEmpty(licenseKeyText) ||
        licenseKeyText.Trim().Length == 0)
      {
        throw new ArgumentException("licenseKeyText must be valid hex-decimal string.");
      }

      // Only the bare 12-character form is accepted, so dash-grouped text such as
      // LicenseKeyFormatted produces (14 characters) is rejected.
      if (licenseKeyText.Length != 12)
      {
        throw new ArgumentException("licenseKeyText has wrong length.");
      }

      // Each character pair is read as one hex byte, so "AB12CD34EF56" gives 0xAB, 0x12, 0xCD,
      // 0x34, 0xEF, 0x56. A non-hex character makes Convert.ToByte throw FormatException.
      return new[]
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
