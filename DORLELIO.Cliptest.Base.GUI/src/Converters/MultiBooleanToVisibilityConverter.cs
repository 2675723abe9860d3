/*
 * Multi-binding converter that combines several bool values into one Visibility, using AND by
 * default or OR when LogicalAnd is false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    public class MultiBooleanToVisibilityConverter : IMultiValueConverter
    {
        public Visibility TrueValue { get; set; }
        public Visibility FalseValue { get; set; }
        /// <summary>
        /// True means every bool must be true; false means one true bool is enough.
        /// </summary>
        public bool LogicalAnd { get; set; }

        public MultiBooleanToVisibilityConverter()
        {
            this.TrueValue = Visibility.Visible;
            this.FalseValue = Visibility.Collapsed;
            this.LogicalAnd = true;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (object b in values)
            {
                if (this.LogicalAnd)
                {
                    // Values that are not bool, such as null or DependencyProperty.UnsetValue, are
                    // skipped and never decide the result.
                    if (b is bool && !(bool)b)
                    {
                        return this.FalseValue;
                    }
                }
                else
                {
                    if (b is bool && (bool)b)
                    {
                        return this.TrueValue;
                    }
                }
            }

            // Reached when no value decided early: under AND no bool was false, under OR no bool
            // was true; for example [true, false] gives FalseValue under AND and TrueValue under
            // OR.
            if (this.LogicalAnd)
            {
                return this.TrueValue;
            }
            else
            {
                return this.FalseValue;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
