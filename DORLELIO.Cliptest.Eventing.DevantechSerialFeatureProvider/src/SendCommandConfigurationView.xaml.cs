/*
 * WPF code-behind for the send-command settings control, built from its markup and optionally
 * bound to a view model.
 */
#pragma warning disable
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.DevantechSerialFeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für SendCommandConfigurationView.xaml
    /// </summary>
    public partial class SendCommandConfigurationView : UserControl
    {
        public SendCommandConfigurationView()
        {
            InitializeComponent();
        }

        public SendCommandConfigurationView(SendCommandConfigurationViewModel viewModel) : this()
        {
            // Assigned after this() has loaded the markup, so the loaded elements inherit this
            // DataContext for their bindings.
            DataContext = viewModel;
        }
    }
}
