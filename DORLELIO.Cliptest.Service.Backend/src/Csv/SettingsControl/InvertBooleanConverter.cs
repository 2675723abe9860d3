/*
 * WPF converter that negates a boolean in both directions, so a control flag can track the
 * opposite of a source property.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace DORLELIO.Cliptest.Service.Backend.Csv.SettingsControl
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var boolValue = value as Boolean?;
            // Null or non-boolean input leaves the nullable empty, which is returned as null.
            if (!boolValue.HasValue)
                return boolValue;

            return !boolValue.Value;
        }

        /// <summary>
        /// Negation is its own inverse, so two-way bindings round-trip.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var boolValue = value as Boolean?;
            if (!boolValue.HasValue)
                return boolValue;

            return !boolValue.Value;
        }
    }
}
