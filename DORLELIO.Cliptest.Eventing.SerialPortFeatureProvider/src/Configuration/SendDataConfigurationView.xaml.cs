/*
 * WPF user control code-behind that loads its XAML and can bind it to a send-data view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration
{
    public partial class SendDataConfigurationView : UserControl
    {
        public SendDataConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the XAML loads before DataContext is set.
        /// </summary>
        public SendDataConfigurationView(SendDataConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
