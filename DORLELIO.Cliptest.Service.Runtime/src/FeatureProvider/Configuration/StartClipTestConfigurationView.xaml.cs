/*
 * Code-behind of a WPF user control whose content is declared in its XAML; the class adds no
 * logic.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for StartClipTestConfigurationView.xaml
    /// </summary>
    public partial class StartClipTestConfigurationView : UserControl
    {
        public StartClipTestConfigurationView()
        {
            // Builds the XAML-declared content; without this call the control stays empty.
            this.InitializeComponent();
        }
    }
}
