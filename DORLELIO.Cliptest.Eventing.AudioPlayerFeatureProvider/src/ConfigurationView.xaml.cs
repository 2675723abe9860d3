/*
 * WPF control code-behind that builds its XAML layout and, when given a view model, makes it the
 * binding source.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration
{
    public partial class ConfigurationView : UserControl
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }

        public ConfigurationView(ConfigurationViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }
    }
}
