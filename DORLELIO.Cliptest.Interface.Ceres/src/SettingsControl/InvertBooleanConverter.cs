/*
 * Negates a boolean for WPF bindings in both directions, so a bound true shows as false and back;
 * any value that is not a bool, including null, comes back as null.
 */
using System.Windows.Data;

namespace DORLELIO.Cliptest.Interface.Ceres.SettingsControl
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? booleanValue = value as bool?;
            if (!booleanValue.HasValue)
                return booleanValue;

            return !booleanValue.Value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? booleanValue = value as bool?;
            if (!booleanValue.HasValue)
                return booleanValue;

            return !booleanValue.Value;
        }
    }
}
