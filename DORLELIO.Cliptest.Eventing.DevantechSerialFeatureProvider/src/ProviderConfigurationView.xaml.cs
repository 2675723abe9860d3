/*
 * WPF code-behind for the provider settings control; one constructor loads the markup, and the
 * other also binds a view model.
 */
#pragma warning disable
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.DevantechSerialFeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für ProviderConfigurationView.xaml
    /// </summary>
    public partial class ProviderConfigurationView : UserControl
    {
        public ProviderConfigurationView()
        {
            InitializeComponent();
        }

        public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this()
        {
            // Runs after this() has built the controls, so the view model becomes their binding
            // source.
            DataContext = viewModel;
        }
    }
}
