/*
 * Code-behind of a WPF user control; its content is declared in XAML and loaded when constructed.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for StopTestConfigurationView.xaml
    /// </summary>
    public partial class StopTestConfigurationView : UserControl
    {
        public StopTestConfigurationView()
        {
            // Creates the XAML-declared elements; without this call nothing is shown.
            this.InitializeComponent();
        }
    }
}
