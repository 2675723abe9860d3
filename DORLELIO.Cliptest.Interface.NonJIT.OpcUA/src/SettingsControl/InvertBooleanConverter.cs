/*
 * WPF value converter that negates a bool in both directions, so a two-way binding can show the
 * opposite of a flag.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA.SettingsControl {
    public class InvertBooleanConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Any value that is not a bool, including null, converts to null instead of throwing.
            if (value is not bool)
                return null;
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value is not bool)
                return null;
            return !(bool)value;
        }
    }
}
