using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// ConfirmPrintingDialogView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ConfirmPrintingDialogView : UserControl
    {
        /// <summary>
        /// Focuses the scan box on load so scanner input goes in without a click.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
            => tbxScan.Focus();
    }
}
