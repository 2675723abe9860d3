/*
 * WPF user control that loads its XAML layout and binds it to a ShowMessageConfigurationViewModel.
 */
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für ShowMessageConfigurationView.xaml
    /// </summary>
    public partial class ShowMessageConfigurationView : UserControl
    {
        /// <summary>
        /// Leaves DataContext unset, so WPF bindings in the layout use whatever DataContext the
        /// parent element passes down.
        /// </summary>
        public ShowMessageConfigurationView()
        {
            this.InitializeComponent();
        }

        public ShowMessageConfigurationView(ShowMessageConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
    }
}
