/*
 * Answers whether a bound PurgeStartTypes value is one of the EnabledElements, for one-way
 * bindings that enable controls only for chosen purge types.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.GUI.Converters;

public class PurgeStartTypesToBooleanConverter : IValueConverter
{
    /// <summary>
    /// The TypeConverter lets XAML set this array from a comma-separated string of names.
    /// </summary>
    [TypeConverter(typeof(StringToPurgeStartTypesConverter))]
    public PurgeStartTypes[] EnabledElements { get; set; }
    
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
        PurgeStartTypes purgeType = (PurgeStartTypes)value;
        // When no list is set, the result is false for every value.
        return EnabledElements != null && EnabledElements.Contains(purgeType);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
