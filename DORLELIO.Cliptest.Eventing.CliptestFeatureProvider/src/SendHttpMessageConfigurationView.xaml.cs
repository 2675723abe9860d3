/*
 * WPF user control that loads its XAML layout and binds it to a
 * SendHttpMessageConfigurationViewModel.
 */
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für SendHttpMessageConfigurationView.xaml
    /// </summary>
    public partial class SendHttpMessageConfigurationView : UserControl
    {
        public SendHttpMessageConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Calls the parameterless constructor first, so the XAML elements exist before the view
        /// model becomes their DataContext.
        /// </summary>
        public SendHttpMessageConfigurationView(SendHttpMessageConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
    }
}
