/*
 * Code-behind for a WPF user control that loads its XAML layout and can take a view model as its
 * binding source.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for ProviderConfigurationView.xaml
    /// </summary>
    public partial class ProviderConfigurationView : UserControl
    {
        public ProviderConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The call to this() runs InitializeComponent first, so the layout exists before the view
        /// model is attached as DataContext.
        /// </summary>
        public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
    }
}
