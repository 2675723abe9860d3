/*
 * WPF code-behind: the view-model constructor runs this() so the XAML loads first, then sets
 * DataContext so the bindings resolve against the given view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for ScanReceivedConfigurationView.xaml
    /// </summary>
    public partial class ScanReceivedConfigurationView : UserControl
    {
        public ScanReceivedConfigurationView()
        {
            InitializeComponent();
        }

        public ScanReceivedConfigurationView(ScanReceivedConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
