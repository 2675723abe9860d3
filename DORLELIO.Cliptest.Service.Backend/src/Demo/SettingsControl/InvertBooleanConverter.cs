/*
 * Negates a bool in both binding directions; a value that is not a bool becomes a null bool? and
 * is returned as null.
 */
using System;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Service.Backend.Demo.SettingsControl
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var boolValue = value as bool?;
            return boolValue.HasValue ? !boolValue.Value : boolValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var boolValue = value as bool?;
            return boolValue.HasValue ? !boolValue.Value : boolValue;
        }
    }
}
