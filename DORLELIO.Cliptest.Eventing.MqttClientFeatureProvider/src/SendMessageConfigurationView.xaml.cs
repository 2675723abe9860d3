/*
 * WPF control that loads its XAML layout and, in the second constructor, takes the given view
 * model as its DataContext.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.MqttClientFeatureProvider.Configuration
{
    public partial class SendMessageConfigurationView : UserControl
    {
        public SendMessageConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This chains to this() so that InitializeComponent runs first.
        /// </summary>
        public SendMessageConfigurationView(SendMessageConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
