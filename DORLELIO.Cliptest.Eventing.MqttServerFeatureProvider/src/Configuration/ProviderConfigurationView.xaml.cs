/*
 * Code-behind for two WPF views of the MQTT server provider: each loads its XAML and, when given a
 * view model, sets it as DataContext so the bindings read from it.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration
{
    public partial class ProviderConfigurationView : UserControl
    {
        public ProviderConfigurationView() => InitializeComponent();

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the DataContext is set.
        /// </summary>
        public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this() => DataContext = viewModel;
    }

    public partial class MessageReceivedConfigurationView : UserControl
    {
        public MessageReceivedConfigurationView() => InitializeComponent();

        public MessageReceivedConfigurationView(MessageReceivedConfigurationViewModel viewModel) : this() => DataContext = viewModel;
    }
}
