/*
 * Binding converter that shows an enum value as text, using the value's DescriptionAttribute text
 * when it has one and its ToString name when it does not.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    public class EnumToStringConverter : IValueConverter
    {
        public static string GetEnumDescription(Enum enumObj)
        {
            // The field is looked up by the value's ToString name, so a combined flags value or an
            // undefined number finds no field.
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            if (fieldInfo == null)
            {
                return enumObj.ToString();
            }

            // When several DescriptionAttributes are present, only the first one returned is used.
            object[] attribArray = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }
            else
            {
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
                return attrib.Description;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string myEnumString = string.Empty;
            // If value is not an Enum, the cast throws and the catch returns the input unchanged,
            // so the binding falls back to its raw value.
            try
            {
                if (value == null)
                {
                    return value;
                }

                myEnumString = GetEnumDescription((Enum)value);
            }
            catch (Exception)
            {
                return value;
            }
            return myEnumString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
