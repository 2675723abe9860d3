/*
 * Lets component-model type conversion turn plain strings into SortableString values and back,
 * handing every other source or destination type to the base TypeConverter.
 */
using System.ComponentModel;
using System.Globalization;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Base.Misc;

public class SortableStringConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }

        return base.CanConvertFrom(context, sourceType);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        if (value is string stringValue)
        {
            // Wraps the text as given, with no trimming or parsing, so the culture argument has no
            // effect on string input.
            return new SortableString(stringValue);
        }

        return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType)
    {
        if (destinationType == typeof(string))
        {
            return true;
        }

        return base.CanConvertTo(context, destinationType);
    }

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destinationType)
    {
        if (destinationType == typeof(string))
        {
            // Any value that is not a SortableString, null included, converts to an empty string
            // instead of throwing.
            if (value is not SortableString myString) return string.Empty;
            return myString.Value;
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
