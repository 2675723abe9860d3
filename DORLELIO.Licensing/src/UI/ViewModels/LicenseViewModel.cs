/*
 * Holds one module license's data as bindable properties: each setter stores its value and calls
 * RaisePropertyChanged only when the value differs, while the key and ID strings are rebuilt from
 * the byte arrays on every read. IsValid passes the module name and the license and activation
 * keys to BELTEZALicenseCalculation.Validate and turns any exception into false.
 * UpdateLicenseStatus derives LicenseStatus from Exists, expiry, LastStop and IsValid, in that
 * order. ToBELTEZALicense copies the module, key, expiry and activation values into a
 * BELTEZALicense for the core layer.
 */
using System;
using System.Runtime.CompilerServices;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.Core.Helper;
using DORLELIO.Licensing.MVVM;

namespace DORLELIO.Licensing.UI.ViewModels;

public partial class LicenseViewModel : ViewModelBase
{
    /// <summary>
    /// Backing fields start at default values: the byte arrays are null, so every derived key and
    /// ID string reads as empty until an array is assigned.
    /// </summary>
    private bool _isDemo;
    private DateTime _validUntil;
    private DateTime _activatedAt;
    private string _moduleName;
    private byte[] _licenseKeyBinary;
    private byte[] _activationKeyBinary;
    private byte[] _installationIdBinary;
    private bool _exists;
    private LicenseStatus _licenseStatus;
    private DateTime _lastStart;
    private DateTime _lastStop;

    public bool IsDemo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _isDemo;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Returning early on an equal value keeps repeated assignments of the same value from
            // raising change notifications.
            if (value == _isDemo)
                return;
            _isDemo = value;
            RaisePropertyChanged(nameof(IsDemo));
        }
    }
    public DateTime ValidUntil
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _validUntil;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _validUntil) return;
            _validUntil = value;
            RaisePropertyChanged(nameof(ValidUntil));
        }
    }
    /// <summary>
    /// Computed on each read and never raised as changed. DateTime comparison uses ticks and
    /// ignores Kind, so ValidUntil has to hold UTC time for this to match the real expiry moment.
    /// </summary>
    public bool IsExpired
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => ValidUntil < DateTime.UtcNow;
    }
    public DateTime ActivatedAt
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _activatedAt;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _activatedAt)
                return;
            _activatedAt = value;
            RaisePropertyChanged(nameof(ActivatedAt));
        }
    }
    public string ModuleName
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _moduleName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // String equality compares text, so assigning an equal string from another instance
            // raises nothing.
            if (value == _moduleName)
                return;
            _moduleName = value;
            RaisePropertyChanged(nameof(ModuleName));
        }
    }
    /// <summary>
    /// Joins the hex of the first six bytes as three dash-separated pairs, b0b1-b2b3-b4b5; any
    /// bytes after the sixth are left out.
    /// </summary>
    public string LicenseKeyFormatted
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // A null array or one shorter than six bytes gives an empty string instead of an index
            // exception.
            if (LicenseKeyBinary is null || LicenseKeyBinary.Length < 6)
                return string.Empty;
            return
                $"{LicenseKeyBinary[0].ToHexString()}" +
                $"{LicenseKeyBinary[1].ToHexString()}-" +
                $"{LicenseKeyBinary[2].ToHexString()}" +
                $"{LicenseKeyBinary[3].ToHexString()}-" +
                $"{LicenseKeyBinary[4].ToHexString()}" +
                $"{LicenseKeyBinary[5].ToHexString()}";
        }
    }
    /// <summary>
    /// Unlike the formatted form, this encodes the whole array, including bytes after the sixth,
    /// but still needs at least six bytes.
    /// </summary>
    public string LicenseKey
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (LicenseKeyBinary is null || LicenseKeyBinary.Length < 6)
                return string.Empty;
            return LicenseKeyBinary.ToHexString();
        }
    }
    public byte[] LicenseKeyBinary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _licenseKeyBinary;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Arrays compare by reference: a new array with equal contents still raises a
            // notification, while changing the existing array in place raises none.
            if (value == _licenseKeyBinary)
                return;
            _licenseKeyBinary = value;
            RaisePropertyChanged(nameof(LicenseKeyBinary));
        }
    }
    /// <summary>
    /// Needs four bytes and splits the third byte's hex across the second dash,
    /// b0-b1+high(b2)-low(b2)+b3, giving groups of two, three and three digits.
    /// </summary>
    public string ActivationKeyFormatted
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (ActivationKeyBinary is null || ActivationKeyBinary.Length < 4)
                return string.Empty;
            return $"{ActivationKeyBinary[0].ToHexString()}-" +
                   $"{ActivationKeyBinary[1].ToHexString()}" +
                   $"{ActivationKeyBinary[2].ToHexString().Substring(0, 1)}-" +
                   $"{ActivationKeyBinary[2].ToHexString().Substring(1, 1)}" +
                   $"{ActivationKeyBinary[3].ToHexString()}";
        }
    }
    public string ActivationKey
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (ActivationKeyBinary is null || ActivationKeyBinary.Length < 4)
                return string.Empty;
            return ActivationKeyBinary.ToHexString();
        }
    }
    public byte[] ActivationKeyBinary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _activationKeyBinary;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _activationKeyBinary)
                return;
            _activationKeyBinary = value;
            RaisePropertyChanged(nameof(ActivationKeyBinary));
        }
    }
    /// <summary>
    /// Formats the first eight bytes as four dash-separated pairs, b0b1-b2b3-b4b5-b6b7; shorter or
    /// null arrays give an empty string.
    /// </summary>
    public string InstallationIdFormatted
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (InstallationIdBinary is null || InstallationIdBinary.Length < 8)
                return string.Empty;
            return $"{InstallationIdBinary[0].ToHexString()}" +
                   $"{InstallationIdBinary[1].ToHexString()}" +
                   $"-{InstallationIdBinary[2].ToHexString()}" +
                   $"{InstallationIdBinary[3].ToHexString()}" +
                   $"-{InstallationIdBinary[4].ToHexString()}" +
                   $"{InstallationIdBinary[5].ToHexString()}" +
                   $"-{InstallationIdBinary[6].ToHexString()}" +
                   $"{InstallationIdBinary[7].ToHexString()}";
        }
    }
    public string InstallationId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (InstallationIdBinary is null || InstallationIdBinary.Length < 8)
                return string.Empty;
            return InstallationIdBinary.ToHexString();
        }
    }
    public byte[] InstallationIdBinary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _installationIdBinary;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _installationIdBinary)
                return;
            _installationIdBinary = value;
            RaisePropertyChanged(nameof(InstallationIdBinary));
        }
    }
    /// <summary>
    /// Runs the full validation on every read, so each binding refresh and each UpdateLicenseStatus
    /// call repeats the calculation.
    /// </summary>
    public bool IsValid
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            try
            {
                // The installation ID is not passed here; the last argument is always null.
                return BELTEZALicenseCalculation.Validate(
                    ModuleName,
                    LicenseKeyBinary,
                    ActivationKeyBinary,
                    null
                );
            }
            catch (Exception)
            {
                // Any exception during validation, for example from missing keys, reports the
                // license as not valid instead of reaching the caller or the binding.
                return false;
            }
        }
    }
    public bool Exists
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _exists;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _exists)
                return;
            _exists = value;
            RaisePropertyChanged(nameof(Exists));
        }
    }
    public LicenseStatus LicenseStatus
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _licenseStatus;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _licenseStatus)
                return;
            _licenseStatus = value;
            RaisePropertyChanged(nameof(LicenseStatus));
        }
    }
    public DateTime LastStart
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _lastStart;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _lastStart)
                return;
            _lastStart = value;
            RaisePropertyChanged(nameof(LastStart));
        }
    }
    public DateTime LastStop
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _lastStop;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _lastStop)
                return;
            _lastStop = value;
            RaisePropertyChanged(nameof(LastStop));
        }
    }
    /// <summary>
    /// Only the module name, demo flag, license key, expiry, activation key and activation time
    /// come from this view model. The two module strings are fixed to "Unknown", the flag is false,
    /// the list is empty and the last argument is null. Exists, LicenseStatus, the installation ID,
    /// LastStart and LastStop are not copied.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BELTEZALicense ToBELTEZALicense() => new BELTEZALicense(
        new BELTEZAModule(ModuleName, IsDemo, "Unknown", "Unknown"),
        LicenseKeyBinary, ValidUntil, ActivationKeyBinary,
        false, new System.Collections.Generic.List<byte[]>(), ActivatedAt, null
    );
    /// <summary>
    /// The checks run in a fixed order, and the first match wins. For example, with Exists true and
    /// ValidUntil a day in the past, the status becomes Expired without any call to Validate.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateLicenseStatus()
    {
        if (!Exists)
        {
            LicenseStatus = LicenseStatus.New;
            return;
        }
        if (IsExpired)
        {
            LicenseStatus = LicenseStatus.Expired;
            return;
        }
        // A LastStop later than the current UTC time means the clock now reads earlier than a stop
        // that was already recorded. The comparison uses ticks only, so LastStop has to be stored
        // in UTC.
        if (LastStop > DateTime.UtcNow)
        {
            LicenseStatus = LicenseStatus.SystemTimeChanged;
            return;
        }
        // Only a license that exists, has not expired and has a consistent clock reaches the key
        // validation.
        LicenseStatus = (IsValid ? LicenseStatus.Valid : LicenseStatus.Invalid);
        return;
    }
}
