/*
 * Maps a bool to one of two configurable Visibility values for WPF bindings and maps those values
 * back to bool; any other input yields null in both directions.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DORLELIO.PrintProcessor.Configurator.Converters
{
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        public Visibility TrueValue { get; set;}
        public Visibility FalseValue { get; set;}

        /// <summary>
        /// By default true shows the element and false removes it from layout; XAML can override
        /// either value.
        /// </summary>
        public BooleanToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-bool input gives null, not FalseValue.
            if (!(value is bool))
            {
                return null;
            }
            return (bool) value ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TrueValue is checked before FalseValue, so if both hold the same Visibility, that
            // value converts back to true.
            if (Equals(value, TrueValue))
            {
                return true;
            }
            if (Equals(value, FalseValue))
            {
                return false;
            }
            return null;
        }
    }
}
