/*
 * A WPF value converter that negates a bool in both directions. For example, true becomes false,
 * and false becomes true when written back.
 */
using System;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Interface.NonJIT.SettingsControl
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, 
                                System.Globalization.CultureInfo culture)
        {
            // Any input that is not a bool, including null, becomes null here. It is returned
            // unchanged as null.
            bool? boolValue = value as bool?;

            // Any other type is invalid.
            if (!boolValue.HasValue)
            {
                return boolValue;
            }

            return !boolValue.Value;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter,
                                    System.Globalization.CultureInfo culture)
        {
            bool? boolValue = value as bool?;
            
            // Any other type is invalid.
            if (!boolValue.HasValue)
            {
                return boolValue;
            }

            // Uses the same negation as Convert, so a value converted and then converted back
            // returns to what it was.
            return !boolValue.Value;
        }
    }

}
