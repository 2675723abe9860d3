/*
 * Partial class completed by its XAML; construction only loads the markup.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// ScannerSettingsOverviewView.xaml 的交互逻辑
    /// </summary>
    public partial class ScannerSettingsOverviewView : UserControl
    {
        public ScannerSettingsOverviewView()
        {
            // Without it the control shows nothing.
            InitializeComponent();
        }
    }
}
