/*
 * WPF code-behind: the view-model constructor runs this() so the XAML loads first, then sets
 * DataContext to the given view model for the bindings.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for TestChangedConfigurationView.xaml
    /// </summary>
    public partial class TestChangedConfigurationView : UserControl
    {
        public TestChangedConfigurationView()
        {
            InitializeComponent();
        }

        public TestChangedConfigurationView(TestChangedConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
