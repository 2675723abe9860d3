/*
 * WPF user control that loads its XAML layout and binds it to a
 * StartClipTestConfigurationViewModel.
 */
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für StartClipTestConfigurationView.xaml
    /// </summary>
    public partial class StartClipTestConfigurationView : UserControl
    {
        public StartClipTestConfigurationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Calls the parameterless constructor first, so InitializeComponent has built the elements
        /// before the view model is set as their binding source.
        /// </summary>
        public StartClipTestConfigurationView(StartClipTestConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
    }
}
