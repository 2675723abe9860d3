using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace DORLELIO.Licensing.Core.Helper
{
    /// <summary>
    /// Provides extension methods for byte and byte array conversions.
    /// </summary>
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Converts a byte to its hexadecimal string representation.
        /// </summary>
        /// <param name="instance">The byte to convert.</param>
        /// <returns>A 2-character hexadecimal string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHexString(this byte instance)
        {
            // X2 gives two uppercase digits with a leading zero, so 0x0A becomes "0A" and every
            // byte always maps to exactly two characters.
            return instance.ToString("X2");
        }

        /// <summary>
        /// Converts a byte array to its hexadecimal string representation.
        /// </summary>
        /// <param name="instance">The byte array to convert.</param>
        /// <returns>A hexadecimal string representation of the byte array.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHexString(this byte[] instance)
        {
            // A null array gives an empty string instead of throwing. An empty array also gives an
            // empty string.
            if (instance == null)
            {
                return string.Empty;
            }

            StringBuilder hex = new StringBuilder();
            foreach (byte b in instance)
            {
                hex.Append(b.ToHexString());
            }

            return hex.ToString();
        }

        /// <summary>
        /// Converts a hexadecimal string to its byte array representation.
        /// </summary>
        /// <param name="hex">The hexadecimal string to convert.</param>
        /// <returns>A byte array representation of the hex string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[]? ToHexByteArray(this string hex)
        {
            // Null, empty and whitespace-only input all return null rather than an empty array.
            if (string.IsNullOrEmpty(hex))
            {
                return null;
            }

            if (string.IsNullOrEmpty(hex.Trim()))
            {
                return null;
            }

            string s = hex;
            // Any character outside 0-9, a-f and A-F throws, including dashes and surrounding
            // spaces. Dashed keys must have their dashes removed before decoding.
            if (Regex.IsMatch(hex, "[^A-Fa-f0-9]"))
            {
                throw new ArgumentOutOfRangeException(nameof(hex));
            }

            s = Regex.Replace(hex, "[^A-Fa-f0-9]", "");

            // An odd digit count is padded on the left, so "ABC" becomes "0ABC" and decodes to {
            // 0x0A, 0xBC }.
            if (s.Length % 2 != 0)
            {
                s = "0" + s;
            }

            int num = s.Length;
            byte[] array = new byte[num / 2];
            for (int i = 0; i < num; i += 2)
            {
                array[i / 2] = Convert.ToByte("" + s.Substring(i, 2), 16);
            }

            return array;
        }

        /// <summary>
        /// Formats an installation ID for human-readable display.
        /// </summary>
        /// <param name="instance">The installation ID bytes.</param>
        /// <returns>A formatted installation ID string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatInstallationId(this byte[] instance)
        {
            // Needs at least 8 bytes and shows only the first eight, as four groups of four
            // digits: "0123-4567-89AB-CDEF".
            if (instance == null || instance.Length < 8)
            {
                return string.Empty;
            }

            return $"{instance[0].ToHexString()}{instance[1].ToHexString()}-" +
                   $"{instance[2].ToHexString()}{instance[3].ToHexString()}-{instance[4].ToHexString()}{instance[5].ToHexString()}-{instance[6].ToHexString()}{instance[7].ToHexString()}";
        }

        /// <summary>
        /// Formats a license key for human-readable display.
        /// </summary>
        /// <param name="instance">The license key bytes.</param>
        /// <returns>A formatted license key string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatLicenseKey(this byte[] instance)
        {
            // Needs at least 6 bytes and shows only the first six, as three groups of four digits:
            // "0123-4567-89AB".
            if (instance == null || instance.Length < 6)
            {
                return string.Empty;
            }

            return $"{instance[0].ToHexString()}{instance[1].ToHexString()}-{instance[2].ToHexString()}{instance[3].ToHexString()}-{instance[4].ToHexString()}{instance[5].ToHexString()}";
        }

        /// <summary>
        /// Formats an activation key for human-readable display.
        /// </summary>
        /// <param name="instance">The activation key bytes.</param>
        /// <returns>A formatted activation key string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatActivationKey(this byte[] instance)
        {
            // Needs at least 4 bytes, and later bytes are ignored. The third byte is split across
            // the second and third groups, so { 0x01, 0x23, 0x45, 0x67 } gives "01-234-567".
            if (instance == null || instance.Length < 4)
            {
                return string.Empty;
            }

            return $"{instance[0].ToHexString()}-{instance[1].ToHexString()}{instance[2].ToHexString().Substring(0, 1)}-{instance[2].ToHexString().Substring(1, 1)}{instance[3].ToHexString()}";
        }
    }
}
