/*
 * Fills the welcome screen's rich text box from the welcome RTF resource.
 */
namespace DORLELIO.Licensing.UI.Views;

using System.Runtime.CompilerServices;
using System.Windows;
using DORLELIO.Licensing.UI.ViewModels;

public partial class WelcomeView : System.Windows.Controls.UserControl
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnLoaded(object d, RoutedEventArgs e)
    {
        // Detaching first keeps later Loaded events, raised on each visual-tree re-entry, from
        // reloading the document.
        base.Loaded -= new RoutedEventHandler(OnLoaded);
        LicensingStepViewModelBase.LoadDocument(RichTextBoxOutput, DORLELIO.Licensing.Properties.Resources.RtfWelcome);
    }
}
