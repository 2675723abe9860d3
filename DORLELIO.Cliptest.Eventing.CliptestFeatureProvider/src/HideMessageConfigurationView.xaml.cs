/*
 * WPF user control for the hide-message configuration; chaining to the parameterless constructor
 * loads the markup before the view model becomes the DataContext.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public partial class HideMessageConfigurationView : UserControl
    {
        public HideMessageConfigurationView()
        {
            InitializeComponent();
        }

        public HideMessageConfigurationView(HideMessageConfigurationViewModel viewModel) : this()
        {
            // Bindings in the markup now resolve against this view model.
            DataContext = viewModel;
        }
    }
}
