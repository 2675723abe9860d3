/*
 * Extension helpers for BELTEZALicense: typed reads of its metadata, module name matching that can
 * drop a trailing numeric segment, and activation on the current machine. Activate runs the
 * calculation helpers in the same order Validate does. A license it activates therefore validates
 * on the same machine while SelectedCharacteristics is unchanged.
 */
using System.Linq;

namespace DORLELIO.Licensing;
public static class BELTEZALicenseExtensions
{
  /// <summary>
  /// Returns null both when the entry is missing and when its text is not an integer.
  /// </summary>
  public static int? GetCountFromMetadata(this BELTEZALicense license)
  {
    if (license.Metadata.TryGetValue(MetadataTypes.LicenseCount, out var text)
      && int.TryParse(text, out var result))
      return result;
    return null;
  }

  public static string GetDescriptionFromMetadata(this BELTEZALicense license)
  {
    return license.Metadata.TryGetValue(MetadataTypes.Description, out var description) ? description : null;
  }

  public static string GetContentTypeFromMetadata(this BELTEZALicense license)
  {
    return license.Metadata.TryGetValue(MetadataTypes.ContentType, out var description) ? description : null;
  }

  public static string GetModuleNameWithoutSuffix(this BELTEZALicense license)
  {
    var value = license?.ModuleName;

    return CutSuffix(value);
  }

  /// <summary>
  /// Drops the last dot-separated segment only if it parses as an int. "Module.2" becomes "Module",
  /// "Module.Pro" stays as it is, and a bare "5" becomes an empty string.
  /// </summary>
  private static string CutSuffix(string value)
  {
    if (string.IsNullOrEmpty(value))
      return value;

    var parts = value.Split('.');
    var isDecimal = int.TryParse(parts.Last(), out _);

    if (!isDecimal)
      return value;

    return string.Join(".", parts.Take(parts.Length - 1).ToArray());
  }

  /// <summary>
  /// A null or empty compareValue matches every license. With ignoreSuffix, both sides lose their
  /// numeric suffix, so "Module.2" matches "Module.3".
  /// </summary>
  public static bool CompareModuleName(this BELTEZALicense license, string compareValue, bool ignoreSuffix)
  {
    var selectedModuleName = ignoreSuffix
      ? license?.GetModuleNameWithoutSuffix()
      : license?.ModuleName;

    if (ignoreSuffix)
    {
      // Remove version suffix from module name
      compareValue = CutSuffix(compareValue);

      return selectedModuleName == compareValue || string.IsNullOrEmpty(compareValue);
    }

    return selectedModuleName == compareValue || string.IsNullOrEmpty(compareValue);
  }

  /// <summary>
  /// Stores the masked id of this machine as InstallationIdBinary, then generates the activation
  /// key from it. LicenseKeyBinary must have at least six bytes.
  /// </summary>
  public static void Activate(this BELTEZALicense license)
  {
    var base1InstallationId = BELTEZALicenseCalculation.GetInstallationId(license.ModuleName, license.LicenseKeyBinary);

    license.InstallationIdBinary = BELTEZALicenseCalculation.GetMaskInstallationIdWithApplicationName(base1InstallationId, license.ModuleName);

    license.ActivationKeyBinary = BELTEZALicenseCalculation.GenerateActivationKey(license.ModuleName, license.InstallationIdBinary, license.LicenseKeyBinary);
  }
}
