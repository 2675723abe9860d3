/*
 * WPF user control that loads its XAML layout and binds it to a
 * StartEmptyTestConfigurationViewModel.
 */
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für StartEmptyTestConfigurationView.xaml
    /// </summary>
    public partial class StartEmptyTestConfigurationView : UserControl
    {
        /// <summary>
        /// Leaves DataContext unset, so WPF bindings in the layout use whatever DataContext the
        /// parent element passes down.
        /// </summary>
        public StartEmptyTestConfigurationView()
        {
            this.InitializeComponent();
        }

        public StartEmptyTestConfigurationView(StartEmptyTestConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
    }
}
