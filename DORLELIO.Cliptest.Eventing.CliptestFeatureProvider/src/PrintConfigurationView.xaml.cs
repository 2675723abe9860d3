/*
 * WPF user control for print configuration; it loads its markup, then optionally takes a view
 * model as its DataContext.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public partial class PrintConfigurationView : UserControl
    {
        public PrintConfigurationView()
        {
            InitializeComponent();
        }

        public PrintConfigurationView(PrintConfigurationViewModel viewModel) : this()
        {
            // Bindings in the markup now resolve against this view model.
            DataContext = viewModel;
        }
    }
}
