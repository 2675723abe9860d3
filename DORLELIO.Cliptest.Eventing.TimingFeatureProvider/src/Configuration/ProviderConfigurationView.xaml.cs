/*
 * WPF user control whose second constructor loads the markup via the parameterless one, then binds
 * the given view model as DataContext.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration
{
    public partial class ProviderConfigurationView : UserControl
    {
        public ProviderConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() means both constructors load the XAML markup.
        /// </summary>
        public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
