/*
 * On first load, gives a WebViewModel found in DataContext the WebBrowser control and asks it to
 * set the browser's source; the handler detaches itself, so this runs once.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for WebView.xaml
/// </summary>
public partial class WebView : UserControl
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        Loaded -= OnLoaded;
        WebViewModel webViewModel = DataContext as WebViewModel;
        if (webViewModel == null)
        {
            return;
        }

        webViewModel.WebBrowser = WebBrowser;
        webViewModel.UpdateWebBrowserSource();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnWebBrowserContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        // Marking the event handled stops the control's context menu from opening.
        e.Handled = true;
    }
}
