/*
 * Joins an app name, a version and an optional device name from a multi-binding into one title
 * string with " - " separators. Any bound value that is not a string counts as empty.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace DORLELIO.Cliptest.Base.GUI.Converters;

public class WindowTitleConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        string appName = string.Empty;
        string versionString = string.Empty;
        string deviceName = string.Empty;

        int count = values.Count();
        if(count == 2) {
            appName = values[0] as string;
            versionString = values[1] as string;
        }
        else if(count == 3) {
            appName = values[0] as string;
            versionString = values[1] as string;
            deviceName = values[2] as string;
        }
        else {
            // Any count other than two or three returns the input array unchanged rather than a
            // string.
            return values;
        }
        
        // With neither name nor version the title is empty.
        if(string.IsNullOrEmpty(appName) && string.IsNullOrEmpty(versionString))
            return string.Empty;
        // Without a version, only the app name is shown, even when a device name is bound.
        if(string.IsNullOrEmpty(versionString))
            return appName;

        if(string.IsNullOrEmpty(deviceName)) {
            return appName + " - " + versionString;
        }
        
        return $"{appName} - {deviceName} - {versionString}";
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
        throw new NotImplementedException();
    }
}
