/*
 * Chooses the WPF data template for a license file view model from its Status, looking up a named
 * resource through the container element's resource lookup. Any exception raised here, such as an
 * unmapped status or a missing resource key, is logged and turned into null, so WPF falls back to
 * its default rendering instead of failing.
 */
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.UI.ViewModels;

namespace DORLELIO.Licensing.UI;

public class LicenseFileStatusTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        try
        {
            // Resource lookup needs a FrameworkElement; any other container gets no template.
            if (container is not FrameworkElement element) return null;
            if (item is LicenseFileViewModel licenseFile)
                switch (licenseFile.Status)
                {
                    // None shares the Added template, so a file without a status renders like a
                    // newly added one.
                    case LicenseFileStatus.None:
                        return element.FindResource("AddedLicenseFile") as DataTemplate;
                    case LicenseFileStatus.Selected:
                        return element.FindResource("SelectedLicenseFile") as DataTemplate;
                    case LicenseFileStatus.Added:
                        return element.FindResource("AddedLicenseFile") as DataTemplate;
                    case LicenseFileStatus.Updated:
                        return element.FindResource("UpdatedLicenseFile") as DataTemplate;
                    case LicenseFileStatus.ErrorOccurred:
                        return element.FindResource("ErrorOccurredLicenseFile") as DataTemplate;
                    default:
                        // Caught just below, where it is logged and converted to a null template.
                        throw new ArgumentOutOfRangeException();
                }
        }
        catch (Exception ex)
        {
            Logging.LogError(nameof(SelectTemplate), ex);
            return null;
        }

        // Reached for items that are not LicenseFileViewModel.
        return null;
    }
}
