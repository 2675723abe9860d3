/*
 * Binding converter that shows an element only when a bound list holds more items than a minimum
 * given in the converter parameter.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    public class IListCountToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// TrueValue and FalseValue can be changed in XAML; the constructor sets them to Visible
        /// and Collapsed.
        /// </summary>
        public Visibility TrueValue { get; set; }

        public Visibility FalseValue { get; set; }

        public IListCountToVisibilityConverter()
        {
            this.TrueValue = Visibility.Visible;
            this.FalseValue = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or non-numeric parameter leaves minValue at 0, so the list needs at least
            // one item; with the parameter "2" it needs three.
            int.TryParse(parameter as string, out var minValue);

            if (value == null)
            {
                return this.FalseValue;
            }
            else if (value is IList list)
            {
                if (list.Count > minValue)
                {
                    return this.TrueValue;
                }
                else
                {
                    return this.FalseValue;
                }
            }
            else
            {
                // Any non-null value that is not an IList returns TrueValue.
                return this.TrueValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
