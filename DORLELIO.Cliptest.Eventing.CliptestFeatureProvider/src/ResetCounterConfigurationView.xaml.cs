/*
 * WPF user control for reset-counter configuration; the view-model constructor chains through the
 * parameterless one so the markup exists before binding.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public partial class ResetCounterConfigurationView : UserControl
    {
        public ResetCounterConfigurationView()
        {
            InitializeComponent();
        }

        public ResetCounterConfigurationView(ResetCounterConfigurationViewModel viewModel) : this()
        {
            // Bindings in the markup now resolve against this view model.
            DataContext = viewModel;
        }
    }
}
