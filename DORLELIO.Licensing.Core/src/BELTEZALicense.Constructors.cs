/*
 * Builds licences for a module, taking the module's name, version bounds and demo flag from the
 * BELTEZAModule that is passed in. The first constructor checks its input and sets every field
 * itself. The second forwards to a longer constructor and passes two DateTime.MinValue values
 * ahead of activatedAt.
 */
using System;
using System.Collections.Generic;

namespace DORLELIO.Licensing.Core;

public partial class BELTEZALicense
{
    public BELTEZALicense(BELTEZAModule module, byte[] licenseKey, DateTime validUntil, int? dongleSerialNumber = null)
    {
        if (module == null)
        {
            // The ArgumentException carries only the parameter's name as its message; no field has
            // been set yet when it is thrown.
            throw new ArgumentException("module");
        }
        if (string.IsNullOrEmpty(module.ModuleName))
        {
            throw new ArgumentException("module.ModuleName");
        }
        // Metadata starts empty and is kept ordered by its MetadataTypes key.
        _metadata = new SortedDictionary<MetadataTypes, string>();
        _moduleName = module.ModuleName;
        _minVersion = module.MinVersion;
        _maxVersion = module.MaxVersion;
        _licenseKey = licenseKey;
        _validUntil = validUntil;
        // DateTime.MinValue is earlier than any current time, so a new licence passes the
        // provider's LastStop <= UtcNow check.
        _lastStart = DateTime.MinValue;
        _lastStop = DateTime.MinValue;
        _isDemo = module.IsDemo;
        _dongleSerialNumber = dongleSerialNumber;
    }

    public BELTEZALicense(BELTEZAModule module, byte[] licenseKey, DateTime validUntil, byte[] activationKey, bool isDongleLicense, List<byte[]> upgradeFrom, DateTime activatedAt, int? dongleSerialNumber = null)
        : this(module, licenseKey, validUntil, activationKey, isDongleLicense, upgradeFrom, DateTime.MinValue, DateTime.MinValue, activatedAt, dongleSerialNumber)
    {
    }
}
