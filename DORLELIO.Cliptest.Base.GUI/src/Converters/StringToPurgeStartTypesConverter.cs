using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.GUI.Converters;

/// <summary>
/// TypeConverter for PurgeStartTypes.
/// Converts a comma-separated string into an array of PurgeStartTypes.
/// </summary>
public class StringToPurgeStartTypesConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
        // Only convert if source type is string
        return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
        if(value == null) {
            return new PurgeStartTypes[] { };
        }

        // Each comma-separated entry yields one element.
        string[] purgeStartTypesAsString = value.ToString().Split(',');
        return purgeStartTypesAsString.Select(v => {
                                                  // If an entry fails to parse, the enum's default
                                                  // value is still returned in its place.
                                                  Enum.TryParse(v, out PurgeStartTypes pstate);
                                                  return pstate;
                                              }).OfType<PurgeStartTypes>().ToArray();
    }
}
