/*
 * Binding converter that picks a theme brush from ThemeManager to color a connection state; it
 * only works one way, so ConvertBack throws.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    public class ConnectionStateToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when value is null or a boxed value of another type, so the
            // binding must always supply a ConnectionState.
            ConnectionState s = (ConnectionState)value;
            // Connected and any other value share the accent brush, so only Disconnected (red) and
            // Trying (orange) get their own colors.
            return s switch
            {
                ConnectionState.Disconnected => ThemeManager.RedBrush,
                ConnectionState.Trying => ThemeManager.OrangeBrush,
                ConnectionState.Connected => ThemeManager.AccentBrush,
                _ => ThemeManager.AccentBrush,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
