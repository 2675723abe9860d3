using DORLELIO.Licensing.UI.ViewModels;
using System.Windows.Controls;
using System.Windows;

namespace DORLELIO.Licensing.UI.Views;

/// <summary>
/// Interaction logic for EULAView.xaml
/// </summary>
public partial class EULAView : UserControl
{
    /// <summary>
    /// The handler removes itself so the EULA document is loaded only the first time the view is
    /// loaded, even if the control is unloaded and loaded again.
    /// </summary>
    private void OnViewLoaded(object sender, RoutedEventArgs e)
    {
        // Remove handler
        this.Loaded -= OnViewLoaded;

        // Load EULA
        LicensingStepViewModelBase.LoadEULADocument(this.RichTextBoxOutput);
    }
}
