/*
 * Turns a fraction in values[1] into a position along a size in values[0], so
 * percentage*actualValue is the usual result. If there are fewer than two values, or either of the
 * first two is not a double, the input array itself is returned.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters;

public class RelativeToAbsolutePositionConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        if(values.Length < 2)
            return values;
        
        if(values[0] is not double actualValue)
            return values;
        
        if(values[1] is not double percentage)
            return values;

        if(values.Length == 2)
            return percentage*actualValue;
        
        if(values[2] is not bool fixedSize)
            return percentage*actualValue;

        // When values[2] is true, values[1] is treated as an absolute position and passed through
        // unscaled.
        if(fixedSize)
            return percentage;

        if(values.Length == 3)
            return percentage*actualValue;

        if (values[3] is not double otherElementSize)
            return percentage * actualValue;
        
        // A zero size for the other element falls back to scaling the container, which avoids
        // placing everything at the centre.
        if(otherElementSize == 0)
            return percentage*actualValue;

        // Scales along the other element and centres it in the container. For example, actual 400,
        // other 200 and fraction 0.5 give 0.5*200 + (400-200)/2 = 200.
        return percentage * otherElementSize + (actualValue-otherElementSize)/2;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
