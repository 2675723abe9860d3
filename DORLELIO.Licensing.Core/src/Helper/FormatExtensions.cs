using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.Core.Helper
{
    /// <summary>
    /// Provides extension methods for human-readable formatting of license data.
    /// </summary>
    public static class FormatExtensions
    {
        /// <summary>
        /// Converts license key bytes to a human-readable format.
        /// </summary>
        /// <param name="instance">The license key bytes.</param>
        /// <returns>A formatted license key string with dashes.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHumanReadableLicenseKey(this byte[] instance)
        {
            if (instance == null)
            {
                return string.Empty;
            }

            string hex = instance.ToHexString();
            // More than 9 digits means at least 5 bytes. The second index is 9, not 8, because the
            // first dash has already shifted the text: 6 bytes give "0123-4567-89AB". Extra bytes
            // stay in the last group, and shorter input comes back without dashes.
            if (hex.Length > 9)
            {
                return hex.Insert(4, "-").Insert(9, "-");
            }

            return hex;
        }

        /// <summary>
        /// Converts installation ID bytes to a human-readable format.
        /// </summary>
        /// <param name="instance">The installation ID bytes.</param>
        /// <returns>A formatted installation ID string with dashes.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHumanReadableInstallationId(this byte[] instance)
        {
            if (instance == null)
            {
                return string.Empty;
            }

            string hex = instance.ToHexString();
            // Needs at least 8 bytes. Each index counts the dashes inserted before it, so 8 bytes
            // give "0123-4567-89AB-CDEF". Shorter input is returned without dashes.
            if (hex.Length > 14)
            {
                return hex.Insert(4, "-").Insert(9, "-").Insert(14, "-");
            }

            return hex;
        }

        /// <summary>
        /// Converts activation key bytes to a human-readable format.
        /// </summary>
        /// <param name="instance">The activation key bytes.</param>
        /// <returns>A formatted activation key string with dashes.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHumanReadableActivationKey(this byte[] instance)
        {
            if (instance == null)
            {
                return string.Empty;
            }

            string hex = instance.ToHexString();
            // Needs at least 4 bytes. For exactly four bytes the result matches
            // FormatActivationKey, with "01234567" becoming "01-234-567".
            if (hex.Length > 7)
            {
                return hex.Insert(2, "-").Insert(6, "-");
            }

            return hex;
        }
    }
}
