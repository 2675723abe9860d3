/*
 * Code-behind of a WPF user control whose visible content comes entirely from its XAML markup.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for StartEmptyTestConfigurationView.xaml
    /// </summary>
    public partial class StartEmptyTestConfigurationView : UserControl
    {
        public StartEmptyTestConfigurationView()
        {
            // Loads and builds the XAML elements; skipping it leaves an empty control.
            this.InitializeComponent();
        }
    }
}
