/*
 * Turns a byte array into text through the licensing helper's ToHexString and parses text back
 * with ToHexByteArray. A bound value passes through unchanged when it is not a byte array or
 * cannot be converted.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DORLELIO.Licensing.Helper;

namespace DORLELIO.PrintProcessor.Configurator.Converters
{
    public class ByteArrayToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dataArray = value as byte[];

            // Non-array input, including null, is handed back as is.
            if (dataArray == null) return value;

            try
            {
                return dataArray.ToHexString();
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var byteString = value as string;
            // Null or empty text sets the bound value to null rather than to an empty array.
            if (string.IsNullOrEmpty(byteString)) return null;

            try
            {
                return byteString.ToHexByteArray();
            }
            catch (Exception)
            {
                // On a parse failure the original string goes back to the binding instead of a
                // byte array.
                return value;
            }
        }

    }
}
