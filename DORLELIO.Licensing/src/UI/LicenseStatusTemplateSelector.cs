/*
 * Maps a license view model's LicenseStatus to a named DataTemplate resolved through the container
 * element's resource lookup. Nothing is caught here, so an unmapped status or a missing resource
 * key propagates out of SelectTemplate to the caller.
 */
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.UI.ViewModels;

namespace DORLELIO.Licensing.UI;

public class LicenseStatusTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // FindResource is only available on FrameworkElement, so other containers get null.
        if (container is not FrameworkElement element) return null;
        if (item is LicenseViewModel vm)
            switch (vm.LicenseStatus)
            {
                case LicenseStatus.Valid:
                    return element.FindResource("LicenseValid") as DataTemplate;
                case LicenseStatus.New:
                    return element.FindResource("LicenseNew") as DataTemplate;
                case LicenseStatus.Expired:
                    return element.FindResource("LicenseExpired") as DataTemplate;
                case LicenseStatus.Invalid:
                    return element.FindResource("LicenseInvalid") as DataTemplate;
                case LicenseStatus.SystemTimeChanged:
                    return element.FindResource("LicenseSystemTimeChanged") as DataTemplate;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        // Reached for any item that is not a LicenseViewModel, letting WPF use its default
        // template.
        return null;
    }
}
