/*
 * Formats DateTime binding values as text for WPF. Other values pass through unchanged, the first
 * and last representable days show as blank, and other dates fill a localized format string.
 */
using DORLELIO.Library.WPF.Localization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Service.GUI.Converters {
    class DatetimeToStringConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            DateTime date;
            if (!(value is DateTime)) {
                return value;
            } else {
                date = (DateTime)value;
            }
            // Comparing only the day makes any time on those boundary days blank too.
            DateTime value2 = date.Date;
            if (value2 == DateTime.MaxValue.Date) {
                return String.Empty;
            } else if (value2 ==DateTime.MinValue.Date) {
                return String.Empty;
            } else {
                // date.ToString() uses the current thread culture, not the culture argument.
                return String.Format(Localizer.Instance.Translate("Service_Configurator_Datetime_format"), date.ToString());
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
