/*
 * Turns enum values into display text for WPF bindings, using a member's Description attribute
 * when present and its name otherwise; the conversion is one-way only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Service.Backend.Csv.SettingsControl
{
    public class EnumToStringConverter : IValueConverter
    {

        public static string GetEnumDescription(Enum enumObj)
        {
            FieldInfo fi = enumObj.GetType().GetField(enumObj.ToString());

            // No field matches when ToString does not give a single member name, e.g. an undefined
            // value 5 gives "5", or combined flags give "A, B"; that text is shown as is.
            if (fi == null)
                return enumObj.ToString();

            object[] attrArray = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // With no description attribute on the field, the member name is shown.
            if (attrArray.Length == 0)
            {
                return enumObj.ToString();
            }

            // Only the first Description attribute is used.
            DescriptionAttribute attrib = attrArray[0] as DescriptionAttribute;
            return attrib.Description;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string description = string.Empty;
            // A null value fails at ToString and a non-enum value fails the cast; either way the
            // input is passed back unchanged.
            try
            {
                description = value.ToString();
                Enum myEnum = (Enum)value;
                description = myEnum.ToString();
                description = GetEnumDescription(myEnum);
            }
            catch (Exception)
            {
                return value;
            }
            return description;
        }

        /// <summary>
        /// Converting back always throws, so bindings must not write back through this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
