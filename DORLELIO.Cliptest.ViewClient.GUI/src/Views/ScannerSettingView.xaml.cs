/*
 * Code-behind for a WPF user control defined in XAML.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// ScannerSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class ScannerSettingView : UserControl
    {
        public ScannerSettingView()
        {
            // Named elements exist only after this call.
            InitializeComponent();
        }
    }
}
