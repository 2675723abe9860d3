/*
 * Holds one module license: its name, its version range, the raw license, activation and
 * installation key bytes, its upgrade keys, flags, dates and metadata. Each byte array is shown
 * three ways: the raw array, a plain hex string and a dash-grouped hex string. The string forms
 * return empty when the array is null or too short. The constructors chain down to the
 * three-argument one, which checks the module and copies its fields, and the longer overloads then
 * overwrite some of what it set. CompareTo orders licenses field by field for sorting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Licensing.Helper;

namespace DORLELIO.Licensing
{
  public class BELTEZALicense : IComparable<BELTEZALicense>
  {
    #region Fields

    private string _moduleName;
    private Version _minVersion;
    private Version _maxVersion;
    private byte[] _licenseKey;
    private byte[] _activationKey;
    private byte[] _installationId;

    private List<byte[]> _upgradeLicenseKeys;
    /// <summary>
    /// A SortedDictionary enumerates in key order, and the metadata comparison at the end of
    /// CompareTo depends on that order.
    /// </summary>
    SortedDictionary<MetadataTypes, string> _metadata;

    #endregion


    #region Public constructor

    /// <summary>
    /// Uses a placeholder module that is not a demo, with a six-byte key array, so the formatted
    /// key properties pass their length check.
    /// </summary>
    public BELTEZALicense()
      : this(
        new BELTEZAModule("DORLELIO", false, "*", "*"),
        new byte[6])
    {
    }

    public BELTEZALicense(BELTEZAModule module, byte[] licenseKey)
      : this(module, licenseKey, DateTime.MaxValue)
    {
    }

    public BELTEZALicense(BELTEZAModule module, byte[] licenseKey, DateTime validUntil)
    {
      // Metadata is set first, so it is non-null after any constructor. CompareTo and the metadata
      // extension methods read it without a null check.
      Metadata = new SortedDictionary<MetadataTypes, string>();

      // A null module throws ArgumentException, not ArgumentNullException, with the parameter name
      // as the message.
      if (module == null)
      {
        throw new ArgumentException("module");
      }
      if (string.IsNullOrEmpty(module.ModuleName))
      {
        throw new ArgumentException("module.ModuleName");
      }

      _moduleName = module.ModuleName;
      _minVersion = module.MinVersion;
      _maxVersion = module.MaxVersion;
      _licenseKey = licenseKey;

      IsDongleLicense = false;
      ValidUntil = validUntil;

      // Both timestamps start at DateTime.MinValue. The nine-argument overload overwrites them
      // once this constructor returns.
      LastStart = DateTime.MinValue;
      LastStop = DateTime.MinValue;

      // Taken from the module here, but the string-based constructor later forces it to false.
      IsDemo = module.IsDemo;
    }

    /// <summary>
    /// Runs the three-argument constructor first, then replaces IsDongleLicense, LastStart and
    /// LastStop. The upgrade list is stored by reference, so later changes to the caller's list
    /// show through UpgradeLicenseKeysBinaries.
    /// </summary>
    public BELTEZALicense(BELTEZAModule module, byte[] licenseKey, DateTime validUntil, byte[] activationKey, bool isDongleLicense, List<byte[]> upgradeFrom, DateTime lastStart, DateTime lastStop, DateTime activatedAt)
      : this(module, licenseKey, validUntil)
    {
      _activationKey = activationKey;
      IsDongleLicense = isDongleLicense;
      _upgradeLicenseKeys = upgradeFrom;

      LastStart = lastStart;
      LastStop = lastStop;
      ActivatedAt = activatedAt;
    }

    public BELTEZALicense(BELTEZAModule module, byte[] licenseKey, DateTime validUntil, byte[] activationKey, bool isDongleLicense, List<byte[]> upgradeFrom, DateTime activatedAt)
      : this(module, licenseKey, validUntil, activationKey, isDongleLicense, upgradeFrom, DateTime.MinValue, DateTime.MinValue, activatedAt)
    {
    }

    /// <summary>
    /// Goes through the two-argument constructor, so ValidUntil becomes DateTime.MaxValue. It marks
    /// the license as a dongle license and as non-demo whatever the module says.
    /// </summary>
    public BELTEZALicense(string productTitle, string minVersion, string maxVersion, byte[] licenseKey, List<byte[]> upgradeFrom, DateTime activatedAt)
      : this(new BELTEZAModule(productTitle, false, minVersion, maxVersion), licenseKey)
    {
      _upgradeLicenseKeys = upgradeFrom;
      IsDongleLicense = true;
      IsDemo = false;
      ActivatedAt = activatedAt;
    }

    #endregion


    #region Public properties

    public bool IsDongleLicense { get; set; }

    public bool IsDemo { get; set; }

    public DateTime ValidUntil { get; set; }

    public DateTime LastStart { get; set; }

    public DateTime LastStop { get; set; }

    public DateTime ActivatedAt { get; set; }

    public string ModuleName
    {
      get
      {
        return _moduleName;
      }
      internal set
      {
        _moduleName = value;
      }
    }

    public Version MinVersion
    {
      get
      {
        return _minVersion;
      }
      set
      {
        _minVersion = value;
      }
    }

    public Version MaxVersion
    {
      get
      {
        return _maxVersion;
      }
      set
      {
        _maxVersion = value;
      }
    }

    /// <summary>
    /// Gives three dash-separated groups of two bytes each, taken from bytes 0 to 5. Bytes past the
    /// sixth are left out here, while LicenseKey hex-encodes the whole array.
    /// </summary>
    public string LicenseKeyFormatted
    {
      get
      {
        if (_licenseKey == null || _licenseKey.Length < 6)
        {
          return string.Empty;
        }

        return
          _licenseKey[0].ToHexString() +
          _licenseKey[1].ToHexString() + "-" +
          _licenseKey[2].ToHexString() +
          _licenseKey[3].ToHexString() + "-" +
          _licenseKey[4].ToHexString() +
          _licenseKey[5].ToHexString();
      }
    }

    public string LicenseKey
    {
      get
      {
        if (_licenseKey == null || _licenseKey.Length < 6)
        {
          return string.Empty;
        }

        return _licenseKey.ToHexString();
      }
    }

    public byte[] LicenseKeyBinary
    {
      get
      {
        return _licenseKey;
      }
      set
      {
        _licenseKey = value;
      }
    }

    /// <summary>
    /// Needs four bytes. The hex text of byte 2 is split in two: its first character ends the
    /// middle group and its second character starts the last group.
    /// </summary>
    public string ActivationKeyFormatted
    {
      get
      {
        if (_activationKey == null || _activationKey.Length < 4)
        {
          return string.Empty;
        }

        return
          _activationKey[0].ToHexString() + "-" +
          _activationKey[1].ToHexString() +
          _activationKey[2].ToHexString().Substring(0, 1) + "-" +
          _activationKey[2].ToHexString().Substring(1, 1) +
          _activationKey[3].ToHexString();
      }
    }

    public string ActivationKey
    {
      get
      {
        if (_activationKey == null || _activationKey.Length < 4)
        {
          return string.Empty;
        }

        return _activationKey.ToHexString();
      }
    }

    public byte[] ActivationKeyBinary
    {
      get
      {
        return _activationKey;
      }
      set
      {
        _activationKey = value;
      }
    }

    /// <summary>
    /// Gives four dash-separated groups of two bytes each from bytes 0 to 7. The string is empty
    /// until InstallationIdBinary holds at least eight bytes, for example after Activate.
    /// </summary>
    public string InstallationIdFormatted
    {
      get
      {
        if (_installationId == null || _installationId.Length < 8)
        {
          return string.Empty;
        }

        return
          _installationId[0].ToHexString() +
          _installationId[1].ToHexString() + "-" +
          _installationId[2].ToHexString() +
          _installationId[3].ToHexString() + "-" +
          _installationId[4].ToHexString() +
          _installationId[5].ToHexString() + "-" +
          _installationId[6].ToHexString() +
          _installationId[7].ToHexString();
      }
    }

    public string InstallationId
    {
      get
      {
        if (_installationId == null || _installationId.Length < 8)
        {
          return string.Empty;
        }

        return _installationId.ToHexString();
      }
    }

    public byte[] InstallationIdBinary
    {
      get
      {
        return _installationId;
      }
      set
      {
        _installationId = value;
      }
    }

    /// <summary>
    /// Builds a new list on every call, so edits to the returned list do not reach the license.
    /// Each stored key must have at least six bytes, because bytes 0 to 5 are read without a length
    /// check.
    /// </summary>
    public List<string> UpgradeLicenseKeys
    {
      get
      {
        var upgradeLicenseKeys = new List<string>();

        if (_upgradeLicenseKeys == null)
        {
          return upgradeLicenseKeys;
        }

        foreach (var key in _upgradeLicenseKeys)
        {
          upgradeLicenseKeys.Add(
            key[0].ToHexString() +
            key[1].ToHexString() + "-" +
            key[2].ToHexString() +
            key[3].ToHexString() + "-" +
            key[4].ToHexString() +
            key[5].ToHexString());
        }
        return upgradeLicenseKeys;
      }
    }

    /// <summary>
    /// Returns the stored list itself, which may be null, unlike UpgradeLicenseKeys.
    /// </summary>
    public List<byte[]> UpgradeLicenseKeysBinaries
    {
      get
      {
        return _upgradeLicenseKeys;
      }
      set
      {
        _upgradeLicenseKeys = value;
      }
    }

    public SortedDictionary<MetadataTypes, string> Metadata
    {
      get
      {
         return _metadata;
      }
      set
      {
        _metadata = value;
      }
    }

    #endregion
    /// <summary>
    /// Order of keys: ordinal module name, minimum version, maximum version, dongle flag, demo
    /// flag, ValidUntil, ActivatedAt, then metadata. Key bytes and LastStart/LastStop are not
    /// compared, so two licenses that differ only in those compare as 0.
    /// </summary>
    public int CompareTo(BELTEZALicense other)
    {
      if (other == null)
        return 1;

      // Reference equality, since the class does not overload ==.
      if (this == other)
        return 0;

      // Sort by module name.
      var order =
        string.Compare(
          this._moduleName,
          other._moduleName,
          StringComparison.Ordinal);
      if (order != 0)
      {
        return order;
      }

      // Sort by min.version number.
      order = this._minVersion.CompareTo(other._minVersion);
      if (order != 0)
      {
        return order;
      }

      // Sort by max.version number.
      order = this._maxVersion.CompareTo(other._maxVersion);
      if (order != 0)
      {
        return order;
      }

      // Sort by license type;
      order = this.IsDongleLicense.CompareTo(other.IsDongleLicense);
      if (order != 0)
      {
        return order;
      }

      // Sort by demo flag;
      order = this.IsDemo.CompareTo(other.IsDemo);
      if (order != 0)
      {
        return order;
      }

      // Sort by valid until date
      order = this.ValidUntil.CompareTo(other.ValidUntil);
      if (order != 0)
      {
        return order;
      }

      // Sort by activation date
      order = this.ActivatedAt.CompareTo(other.ActivatedAt);
      if (order != 0)
      {
        return order;
      }

      // Compares the key/value pairs of both sorted dictionaries in key order. Any difference
      // returns 1 whichever side is "larger".
      if (!Metadata.SequenceEqual(other.Metadata))
      {
        return 1;
      }

      return 0; // equality
    }
  }
}
