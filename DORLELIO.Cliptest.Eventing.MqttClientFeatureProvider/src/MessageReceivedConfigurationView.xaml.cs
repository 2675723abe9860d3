/*
 * WPF control that loads its XAML layout and, when given a view model, uses it as the source for
 * its bindings.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.MqttClientFeatureProvider.Configuration
{
    public partial class MessageReceivedConfigurationView : UserControl
    {
        public MessageReceivedConfigurationView()
        {
            InitializeComponent();
        }

        public MessageReceivedConfigurationView(MessageReceivedConfigurationViewModel viewModel) : this()
        {
            // This runs after this() has loaded the XAML.
            DataContext = viewModel;
        }
    }
}
