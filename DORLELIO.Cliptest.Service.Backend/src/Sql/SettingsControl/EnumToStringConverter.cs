/*
 * Turns an enum value into WPF display text: the text of its Description attribute if it has one,
 * otherwise its ToString name. ConvertBack always throws NotSupportedException.
 */
#region Using Directives

using System;
using System.Windows.Data;

using System.Windows.Markup;


#endregion

namespace DORLELIO.Cliptest.Service.Backend.Sql.SettingsControl
{	
    public class EnumToStringConverter : IValueConverter
    {        
        #region Public Methods

        public static string GetEnumDescription(Enum enumObj)
        {
			// No field matches when ToString yields no single member name, e.g. an undefined
			// number or combined flags like "A, B"; that text is then returned as is.
			System.Reflection.FieldInfo fi = enumObj.GetType().GetField(enumObj.ToString());

			if(fi == null)
            {
                return enumObj.ToString();
            }

			// Only the first description attribute on the field is read.
			object[] attArray = fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

			if(attArray.Length == 0)
            {
                return enumObj.ToString();
            }

			var attrib = attArray[0] as System.ComponentModel.DescriptionAttribute;

			return attrib.Description;
		}        

        /// <summary>
        /// A non-enum value makes the cast throw, and a null value throws at ToString; either way
        /// the catch hands back the original value unconverted.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string s = string.Empty;
            try
            {
                s = value.ToString();
                Enum e = (Enum)value;
                s = e.ToString();
                s = GetEnumDescription(e);
            }
            catch(Exception)
            {
                return value;
            }

            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    #endregion
}
}
