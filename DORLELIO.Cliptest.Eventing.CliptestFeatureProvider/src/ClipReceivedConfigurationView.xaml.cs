/*
 * WPF code-behind whose parameterless constructor loads the XAML, while the other constructor
 * chains to it and then sets the given view model as DataContext for the bindings.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for ClipReceivedConfigurationView.xaml
    /// </summary>
    public partial class ClipReceivedConfigurationView : UserControl
    {
        public ClipReceivedConfigurationView()
        {
            InitializeComponent();
        }

        public ClipReceivedConfigurationView(ClipReceivedConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
