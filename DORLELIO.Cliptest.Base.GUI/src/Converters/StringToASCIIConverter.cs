using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    /// <summary>
    /// A scanner's escape characters to their stored form, the character codes separated by ',' ("\r\n" gives "13,10"),
    /// which ScannerSetting.GetEscapeSequenceASCII reads back.
    /// </summary>
    public class StringToASCIIConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.Join(",", ((value as string) ?? string.Empty).Select(c => ((int)c).ToString(CultureInfo.InvariantCulture)));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            new string(((value as string) ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(code => (char)int.Parse(code, CultureInfo.InvariantCulture)).ToArray());
    }
}
