/*
 * WPF user control for the send-message configuration: it builds its UI from XAML and, optionally,
 * binds to a view model the caller supplies.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.MqttServerFeatureProvider.Configuration
{
    /// <summary>
    /// SendMessageConfigurationView.xaml の相互作用ロジック
    /// </summary>
    public partial class SendMessageConfigurationView : UserControl
    {
        public SendMessageConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() builds the XAML controls before DataContext is set; the parameterless
        /// constructor leaves DataContext unset.
        /// </summary>
        public SendMessageConfigurationView(SendMessageConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
    }
}
