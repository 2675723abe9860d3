/*
 * WPF user control that loads its XAML layout and binds it to a StopTestConfigurationViewModel.
 */
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for StopTestConfigurationView.xaml
    /// </summary>
    public partial class StopTestConfigurationView : UserControl
    {
        public StopTestConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Calls the parameterless constructor first, so the XAML elements exist before the view
        /// model becomes their DataContext.
        /// </summary>
        public StopTestConfigurationView(StopTestConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
    }
}
