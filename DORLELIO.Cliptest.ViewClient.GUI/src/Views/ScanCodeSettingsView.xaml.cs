/*
 * Code-behind for a WPF user control; all layout comes from its XAML.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// ScanCodeSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanCodeSettingsView : UserControl
    {
        public ScanCodeSettingsView()
        {
            // Builds the markup-defined elements.
            InitializeComponent();
        }
    }
}
