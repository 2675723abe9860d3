/*
 * Picks the icon content for a navigation item: its FontAwesomeIcon when Glyph is empty, otherwise
 * the application resource whose key is Glyph.
 */
using DORLELIO.PrintProcessor.Configurator.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DORLELIO.PrintProcessor.Configurator.Converters
{
    public class GlyphConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Anything other than a NavigationViewItemViewModel passes through unchanged.
                if (value == null || !(value is NavigationViewItemViewModel)) return value;

                var itemVm = (NavigationViewItemViewModel) value;
                // FindResource throws when no resource has that key, and the catch then returns
                // the item view model itself.
                return string.IsNullOrEmpty(itemVm.Glyph) ? itemVm.FontAwesomeIcon : Application.Current.FindResource(itemVm.Glyph);
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the target value unchanged, so writing back does no conversion.
            return value;
        }
    }
}
