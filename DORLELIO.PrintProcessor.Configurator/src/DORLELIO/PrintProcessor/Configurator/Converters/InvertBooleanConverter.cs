/*
 * Negates a boolean in both directions, so one bound flag can drive its opposite.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORLELIO.PrintProcessor.Configurator.Converters
{
    public sealed class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The lifted ! on bool? maps null or any non-bool input to null.
            return !(value as bool?);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value as bool?);
        }
    }
}
