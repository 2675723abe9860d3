using System;
using System.Globalization;
using System.Windows.Data;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.Converters
{
    /// <summary>
    /// Maps a test result to a theme brush. Only Finished gets the lime brush.
    /// </summary>
    public class TestStateToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            try {
                // Unboxing throws for null or for a value that is not TestStatus. The catch
                // handles both.
                var status = (TestStatus)value;
                switch(status) {
                    case TestStatus.Finished:
                        return ThemeManager.LimeBrush;
                    case TestStatus.Error:
                        return ThemeManager.AccentBrush;
                    default:
                        // Any status other than Finished is shown like Error.
                        return ThemeManager.AccentBrush;
                }
            }
            catch(Exception e) {
                Logger.Log(LogLevels.Error, e, LogDestination.All);
                // After the error is logged, the original value is returned unchanged.
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
