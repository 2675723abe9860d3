/*
 * Turns enum values into display text for WPF bindings, using the DescriptionAttribute on the enum
 * field when there is one and the member name otherwise; converting back is not supported.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace DORLELIO.Cliptest.Service.Backend.Demo.SettingsControl
{
    public class EnumToStringConverter : System.Windows.Data.IValueConverter
    {
        public static string GetEnumDescription(Enum enumObj)
        {
            // A value with no matching named field, such as a combined flags value, yields no
            // FieldInfo and falls back to ToString.
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            if (fieldInfo == null)
                return enumObj.ToString();

            object[] attribArray = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }
            else
            {
                // Only the first description attribute is read.
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
                return attrib.Description;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string ret = string.Empty;
            try
            {
                // A null value fails here and a non-enum value fails at the cast; in either case
                // the catch returns the input unchanged.
                ret = value.ToString();
                Enum myEnum = (Enum) value;
                ret = myEnum.ToString();
                ret = GetEnumDescription(myEnum);
            }
            catch (Exception)
            {
                return value;
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
