/*
 * Converts between bytes and uppercase two-digit hexadecimal text, in both directions.
 */
using System;
using System.Linq;
using System.Text;

namespace DORLELIO.Licensing.Helper
{
    public static class ByteArrayExtensions
    {
        public static String ToHexString(this Byte instance)
        {
            return instance.ToString("X2");
        }

        public static String ToHexString(this Byte[] instance)
        {
            // A null array gives an empty string rather than throwing.
            if (instance == null)
                return string.Empty;

            StringBuilder ReturnValue = new StringBuilder();

            foreach (byte B in instance)
                ReturnValue.Append(B.ToHexString());

            return ReturnValue.ToString();
        }

        public static Byte[] ToHexByteArray(this String hex)
        {
            // Null, empty or whitespace-only input gives null.
            if (string.IsNullOrEmpty(hex) || string.IsNullOrEmpty(hex.Trim()))
                return null;

            // Every non-hex character is stripped, so dashes or spaces are ignored; an odd count
            // gets a leading zero, e.g. "A-BC" becomes "0ABC" and yields bytes 0x0A, 0xBC.
            var result = System.Text.RegularExpressions.Regex.Replace(hex, "[^a-fA-F0-9]", "");
            if (result.Length % 2 != 0)
                result = "0" + result;

            int numChars = result.Length;
            byte[] ReturnValue = new byte[numChars / 2];
            for (int i = 0; i < numChars; i += 2)
            {

                ReturnValue[i / 2] = Convert.ToByte("0x" + result.Substring(i, 2), 16);
            }

            return ReturnValue;
        }
    }
}
