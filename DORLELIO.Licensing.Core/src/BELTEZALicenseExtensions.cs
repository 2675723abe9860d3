/*
 * Extension methods on BELTEZALicense that read optional Metadata entries, compare module names
 * with or without a trailing numeric segment, and activate a license. Activation stores the masked
 * installation identifier and the activation key produced by BELTEZALicenseCalculation.
 */
using System;
using System.Linq;

using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.Core
{
    public static class BELTEZALicenseExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Int32? GetCountFromMetadata(this BELTEZALicense license)
        {
            String value;
            Int32 value2;
            // Returns null both when the entry is missing and when it is not a valid Int32.
            if (license.Metadata.TryGetValue(MetadataTypes.LicenseCount, out value) && Int32.TryParse(value, out value2))
            {

                return new Int32?(value2);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetDescriptionFromMetadata(this BELTEZALicense license)
        {
            String result;
            if (!license.Metadata.TryGetValue(MetadataTypes.Description, out result))
            {
                return null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetContentTypeFromMetadata(this BELTEZALicense license)
        {
            String result;
            if (!license.Metadata.TryGetValue(MetadataTypes.ContentType, out result))
            {
                return null;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetModuleNameWithoutSuffix(this BELTEZALicense license)
        {
            // A null license gives null; a null ModuleName also gives null, because RemoveSuffix
            // is an extension method that handles null.
            return license?.ModuleName.RemoveSuffix();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String RemoveSuffix(this String str)
        {
            if (str == null)
            {
                return null;
            }
            // Drops the last dot-separated segment only if it parses as an integer:
            // "Reports.Export.2" becomes "Reports.Export", while "Reports.v2" stays unchanged and
            // "7" becomes an empty string.
            String[] array = str.Split(new[] { '.' }, StringSplitOptions.None);
            if (!Int32.TryParse(array.Last(), out int num))
            {
                return str;
            }
            char c = '.';
            return String.Join(c.ToString(), array.Take(array.Length - 1).ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean CompareModuleName(this BELTEZALicense license, String compareValue, Boolean ignoreSuffix)
        {
            String moduleName;
            if (ignoreSuffix)
            {
                moduleName = license != null ? license.GetModuleNameWithoutSuffix() : null;
                // A null or empty compareValue matches any license, including a null one.
                return moduleName == compareValue.RemoveSuffix() || String.IsNullOrEmpty(compareValue);
            }
            moduleName = license?.ModuleName;
            return moduleName == compareValue || String.IsNullOrEmpty(compareValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Activate(this BELTEZALicense license)
        {
            // The identifier is masked before it is stored, and GenerateActivationKey masks it
            // again. The activation key therefore comes from the unmasked bytes, and Validate
            // given the stored identifier reproduces it.
            Byte[] installationId = BELTEZALicenseCalculation.GetInstallationId(license.ModuleName, license.LicenseKeyBinary);
            license.InstallationIdBinary = BELTEZALicenseCalculation.GetMaskInstallationIdWithApplicationName(installationId, license.ModuleName);
            license.ActivationKeyBinary = BELTEZALicenseCalculation.GenerateActivationKey(license.ModuleName, license.InstallationIdBinary, license.LicenseKeyBinary);
        }
    }
}
