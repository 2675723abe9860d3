/*
 * Shows an enum value as the text of the DescriptionAttribute on its field, falling back to the
 * member name. Conversion back is not supported, so it suits one-way bindings only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace DORLELIO.PrintProcessor.Configurator.Converters
{
    public class EnumToStringConverter : IValueConverter
    {
        #region Methods

        private string GetEnumDescription(Enum enumObj)
        {
            // The field is looked up by the value's name. A number with no named member, such as 5
            // when no member has that value, finds no field and shows its ToString text.
            var fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            if (fieldInfo == null) return enumObj.ToString();

            var attribArray = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // A member without the attribute shows its plain name.
            if (attribArray.Length == 0) return enumObj.ToString();
            
            // Only the first description attribute is read.
            return (attribArray[0] as DescriptionAttribute)?.Description;
        }

        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A non-enum value fails the cast, and null fails inside GetEnumDescription;
                // either way the catch returns the input unchanged.
                var myEnum = (Enum) value;
                return GetEnumDescription(myEnum);
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that writes back throws here, so bindings must be Mode=OneWay.
            throw new NotImplementedException();
        }

    }
}
