namespace DORLELIO.Library.BusCommunication.CAN.Extensions
{
    using System.Text;

    /// <summary>
    /// Formats bytes for log output.
    /// </summary>
    public static class ByteArrayExtension
    {
        /// <summary>
        /// Returns a formatted string, containing all bytes in hex, separated by a colon (e.g. "6A:22:2C:FC").
        /// </summary>
        /// <param name="data">The data to be formatted.</param>
        /// <returns>A formatted string of the data.</returns>
        public static string ToFormattedString(this byte[] data)
        {
            // An empty array gives an empty string; a null array throws.
            StringBuilder sb = new StringBuilder();

            // BIN to HEX
            if (data.Length != 0)
            {
                sb.AppendFormat("{0:X2}", data[0]);
                // The first byte has no leading colon, so "0A:FF" has no trailing separator.
                if (data.Length > 1)
                {
                    for (int i = 1; i < data.Length; i++)
                    {
                        sb.AppendFormat(":{0:X2}", data[i]);
                    }
                }
            }

            return sb.ToString();
        }
    }
}
