/*
 * Negates a bool both in Convert and in ConvertBack; a null or non-bool value fails the as-cast,
 * leaving an empty bool?, which is returned as null.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

#endregion

namespace DORLELIO.Cliptest.Service.Backend.Sql.SettingsControl
{    
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var val = value as bool?;
			if (!val.HasValue) { return val; }
			return !val.Value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var val = value as bool?;
			if (!val.HasValue) { return val; }
			return !val.Value;
		}
    }
}
