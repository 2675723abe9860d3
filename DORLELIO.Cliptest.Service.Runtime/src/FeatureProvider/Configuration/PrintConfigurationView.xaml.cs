/*
 * Code-behind for the print configuration view; its constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for PrintConfigurationView.xaml
    /// </summary>
    public partial class PrintConfigurationView : UserControl
    {
        public PrintConfigurationView()
        {
            InitializeComponent();
        }
    }
}
