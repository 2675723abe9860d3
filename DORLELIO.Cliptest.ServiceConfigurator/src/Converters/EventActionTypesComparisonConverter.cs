/*
 * Multi-binding converter that decides whether two EventActionTypes flag values overlap. Any count
 * of matching inputs other than two yields false, and an exception is returned as the value rather
 * than thrown.
 */
using System;
using System.Linq;
using System.Windows.Data;


namespace DORLELIO.Cliptest.Service.GUI.Converters {
    public class EventActionTypesComparisonConverter: IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            object result;
            try {

                // OfType skips nulls and non-matching values, so objects[0] and objects[1] are the
                // first two enum entries in binding order.
                var objects = values.OfType<Eventing.EventActionTypes>().ToList();

                switch (objects.Count) {
                    case 0:
                    case 1:
                        result = false;
                        break;
                    case 2:
                        // A second value containing CLEAR matches anything; otherwise any shared
                        // bit means true.
                        if ((objects[1] & Eventing.EventActionTypes.CLEAR) == Eventing.EventActionTypes.CLEAR) {
                            result = true;
                        } else {
                            result = (objects[0] & objects[1]) != 0;
                        }
                        break;
                    default:
                        result = false;
                        break;


                }
            }catch (Exception ex) {
                result = ex;
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
