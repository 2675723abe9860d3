/*
 * Holds one module license: its version range, dongle and demo flags, dates, and binary keys. Each
 * key is exposed three ways: as raw bytes, as a hex string, and as a formatted string built by the
 * ByteArrayExtensions helpers. The full constructor first runs the four-argument constructor of
 * this partial class for the module, license key, expiry and dongle serial, then stores the
 * activation key, upgrade keys and timestamps. CompareTo gives licenses an order by module,
 * versions, flags and dates, and uses metadata only to break ties.
 */
using System;
using DORLELIO.Licensing.Core.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.Core;

public partial class BELTEZALicense : IComparable<BELTEZALicense>
{
    /// <summary>
    /// Placed between the three two-byte groups of every entry that UpgradeLicenseKeys renders.
    /// </summary>
    private static readonly string UpgradeKeyGroupSeparator = string.Empty;

    private string _moduleName;

    private Version _minVersion;

    private Version _maxVersion;

    private byte[] _licenseKey;

    private byte[] _activationKey;

    private byte[] _installationId;

    /// <summary>
    /// UpgradeLicenseKeys reads indices 0 to 5 of every entry, so each entry must hold at least six
    /// bytes.
    /// </summary>
    private List<byte[]> _upgradeFrom;

    /// <summary>
    /// Because the dictionary is sorted, it enumerates in key order, which lets CompareTo compare
    /// two dictionaries pair by pair.
    /// </summary>
    private SortedDictionary<MetadataTypes, string> _metadata;

    private bool _isDongleLicense;

    private int? _dongleSerialNumber;

    private bool _isDemo;

    private DateTime _validUntil;

    private DateTime _activatedAt;

    private DateTime _lastStart;

    private DateTime _lastStop;

    /// <summary>
    /// Every accessor here is marked NoInlining, so the JIT keeps each get and set as a separate
    /// method call.
    /// </summary>
    public bool IsDongleLicense
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _isDongleLicense;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _isDongleLicense = value;
        }
    }

    public int? DongleSerialNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _dongleSerialNumber;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _dongleSerialNumber = value;
        }
    }

    public string FormattedDongleSerialNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Pads the serial to fourteen digits, so 1234 becomes "00000000001234"; a null serial
            // interpolates as an empty string.
            return $"{DongleSerialNumber:D14}";
        }
    }

    public bool IsDemo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _isDemo;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _isDemo = value;
        }
    }

    public DateTime ValidUntil
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _validUntil;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _validUntil = value;
        }
    }

    public DateTime ActivatedAt
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _activatedAt;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _activatedAt = value;
        }
    }

    /// <summary>
    /// LastStart and LastStop are set by the constructor but play no part in CompareTo.
    /// </summary>
    public DateTime LastStart
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _lastStart;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _lastStart = value;
        }
    }

    public DateTime LastStop
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _lastStop;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _lastStop = value;
        }
    }

    public string ModuleName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _moduleName;
        }
        // Only code in this assembly can change the module name; other callers can only read it.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal set
        {
            _moduleName = value;
        }
    }

    public Version MinVersion
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _minVersion;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _minVersion = value;
        }
    }

    public Version MaxVersion
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _maxVersion;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _maxVersion = value;
        }
    }

    public string LicenseKeyFormatted
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            byte[] key = _licenseKey;
            // Returns null when no key is stored, whereas LicenseKey returns an empty string in
            // that case.
            if (key == null)
            {
                return null;
            }
            return ByteArrayExtensions.FormatLicenseKey(key);
        }
    }

    public string LicenseKey
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Keys shorter than six bytes give an empty string rather than partial hex; the
            // activation key and installation id use minimums of four and eight bytes.
            if (_licenseKey == null || _licenseKey.Length < 6)
            {
                return string.Empty;
            }
            return ByteArrayExtensions.ToHexString(_licenseKey);
        }
    }

    public byte[] LicenseKeyBinary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Returns the stored array itself, so a caller that changes its bytes also changes
            // what LicenseKey and LicenseKeyFormatted return.
            return _licenseKey;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _licenseKey = value;
        }
    }

    public string ActivationKeyFormatted
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            byte[] key = _activationKey;
            if (key == null)
            {
                return null;
            }
            return ByteArrayExtensions.FormatActivationKey(key);
        }
    }

    public string ActivationKey
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // A null activation key and one shorter than four bytes both give an empty string
            // here.
            if (_activationKey == null || _activationKey.Length < 4)
            {
                return string.Empty;
            }
            return ByteArrayExtensions.ToHexString(_activationKey);
        }
    }

    public byte[] ActivationKeyBinary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _activationKey;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _activationKey = value;
        }
    }

    public string InstallationIdFormatted
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            byte[] id = _installationId;
            if (id == null)
            {
                return null;
            }
            return ByteArrayExtensions.FormatInstallationId(id);
        }
    }

    public string InstallationId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // A null installation id and one shorter than eight bytes both give an empty string
            // here.
            if (_installationId == null || _installationId.Length < 8)
            {
                return string.Empty;
            }
            return ByteArrayExtensions.ToHexString(_installationId);
        }
    }

    public byte[] InstallationIdBinary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _installationId;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _installationId = value;
        }
    }

    public List<string> UpgradeLicenseKeys
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // A fresh list is built on every read, so adding to it has no effect on _upgradeFrom.
            List<string> keys = new List<string>();
            if (_upgradeFrom == null)
            {
                return keys;
            }
            foreach (byte[] key in _upgradeFrom)
            {
                // Bytes 0 and 1, 2 and 3, and 4 and 5 are hex-encoded in pairs and joined by the
                // separator; bytes past index 5 are ignored. An entry shorter than six bytes
                // throws IndexOutOfRangeException, and a null entry throws NullReferenceException.
                keys.Add($"{ByteArrayExtensions.ToHexString(key[0])}{ByteArrayExtensions.ToHexString(key[1])}{UpgradeKeyGroupSeparator}{ByteArrayExtensions.ToHexString(key[2])}{ByteArrayExtensions.ToHexString(key[3])}{UpgradeKeyGroupSeparator}{ByteArrayExtensions.ToHexString(key[4])}{ByteArrayExtensions.ToHexString(key[5])}");
            }
            return keys;
        }
    }

    public List<byte[]> UpgradeLicenseKeysBinaries
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Hands out the stored list itself, so changes a caller makes to it show up in
            // UpgradeLicenseKeys.
            return _upgradeFrom;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _upgradeFrom = value;
        }
    }

    public SortedDictionary<MetadataTypes, string> Metadata
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _metadata;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _metadata = value;
        }
    }

    /// <summary>
    /// The chained constructor runs first; the remaining fields are then filled in. IsDemo, the
    /// installation id and the metadata are not set by this constructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BELTEZALicense(BELTEZAModule module, byte[] licenseKey, DateTime validUntil, byte[] activationKey, bool isDongleLicense, List<byte[]> upgradeFrom, DateTime lastStart, DateTime lastStop, DateTime activatedAt, int? dongleSerialNumber = null)
        : this(module, licenseKey, validUntil, dongleSerialNumber)
    {
        _activationKey = activationKey;
        IsDongleLicense = isDongleLicense;
        _upgradeFrom = upgradeFrom;
        LastStart = lastStart;
        LastStop = lastStop;
        ActivatedAt = activatedAt;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int CompareTo(BELTEZALicense other)
    {
        // A null license sorts before any instance.
        if (other == null)
        {
            return 1;
        }
        // Comparing an instance with itself returns 0 at once, without reading any fields.
        if (ReferenceEquals(this, other))
        {
            return 0;
        }
        // Module names are compared ordinally, that is by character code, so "Zeta" sorts before
        // "alpha" because capitals have lower codes.
        int result = string.Compare(_moduleName, other._moduleName, StringComparison.Ordinal);
        if (result != 0)
        {
            return result;
        }
        // Both versions must be set on this instance, because CompareTo is called on _minVersion
        // and _maxVersion directly.
        result = _minVersion.CompareTo(other._minVersion);
        if (result != 0)
        {
            return result;
        }
        result = _maxVersion.CompareTo(other._maxVersion);
        if (result != 0)
        {
            return result;
        }
        // For these boolean keys false sorts before true, so among otherwise equal licenses a
        // non-dongle license comes before a dongle license.
        result = IsDongleLicense.CompareTo(other.IsDongleLicense);
        if (result != 0)
        {
            return result;
        }
        result = IsDemo.CompareTo(other.IsDemo);
        if (result != 0)
        {
            return result;
        }
        // Dates are compared by their ticks, so a license that expires earlier sorts first when
        // all earlier keys are equal.
        result = ValidUntil.CompareTo(other.ValidUntil);
        if (result != 0)
        {
            return result;
        }
        result = ActivatedAt.CompareTo(other.ActivatedAt);
        if (result != 0)
        {
            return result;
        }
        // When every earlier key is equal, identical metadata gives 0 and any difference gives 1.
        // The pairs are compared in sorted key order, so insertion order does not matter.
        // Enumerable.SequenceEqual throws ArgumentNullException if either Metadata is null.
        return !Enumerable.SequenceEqual(Metadata, other.Metadata) ? 1 : 0;
    }
}
