/*
 * Converts a bound width to a side length of at least 60. A double of 45 becomes 60, 120 stays
 * 120, and any non-double value yields null.
 */
using System;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Controls;

internal class WidthToMaxSideLengthConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        if (value is double width)
        {
            return width <= 60d ? 60d : width;
        }

        return null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
