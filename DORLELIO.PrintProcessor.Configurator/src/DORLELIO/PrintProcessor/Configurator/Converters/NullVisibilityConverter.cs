/*
 * Collapses an element when the bound value is null and shows it otherwise; only one-way bindings
 * are supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DORLELIO.PrintProcessor.Configurator.Converters
{
    public class NullVisibilityConverter : System.Windows.Data.IValueConverter
    {
        #region Members
        #endregion

        #region Constructors

        #endregion

        #region Methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-null value counts as present, including false, 0 or an empty string.
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Two-way bindings throw here.
            throw new NotImplementedException();
        }
        #endregion
    }
}
