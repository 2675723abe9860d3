/*
 * Binding converter that turns a char into its numeric UTF-16 code as an int, and turns an int
 * back into a char.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    public class CharToASCIIConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is char c)
            {
                // The cast gives the UTF-16 code unit, so 'A' gives 65, and chars above 127 are
                // returned as well.
                return (int)c;
            }

            return null; // Return null if not a char
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int i)
            {
                return (char)i;
            }

            // An int such as 65 maps back to 'A' in the branch above.
            return null; // Return null if not an int
        }
    }
}
