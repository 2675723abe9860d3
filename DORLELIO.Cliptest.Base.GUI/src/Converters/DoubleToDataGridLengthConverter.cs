/*
 * Binding converter that turns a numeric width into a DataGridLength for column widths, and turns
 * a DataGridLength back into its displayed pixel width.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    public class DoubleToDataGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DataGridLengthConverter.ConvertFrom reads a number as a pixel width, so 120.0
            // becomes a 120-pixel length.
            DataGridLengthConverter gridLengthConvert = new DataGridLengthConverter();
            return gridLengthConvert.ConvertFrom(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the rendered width, not the value first bound.
            return ((DataGridLength)value).DisplayValue;
        }
    }
}
