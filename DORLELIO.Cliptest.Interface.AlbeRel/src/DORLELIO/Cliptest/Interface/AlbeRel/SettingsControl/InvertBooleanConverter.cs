/*
 * Negates a bool in both binding directions, so a control can bind to the opposite of a setting.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Interface.AlbeRel.SettingsControl
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-bool input returns null, so the Value read below always has a bool.
            if (!(value is bool?))
                return null;

            return !((bool?)value).Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool?))
                return null;

            return !((bool?)value).Value;
        }
    }
}
