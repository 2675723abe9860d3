/*
 * WPF user control code-behind that loads its XAML and can bind it to a data-received view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration
{
    public partial class DataReceivedConfigurationView : UserControl
    {
        public DataReceivedConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the XAML loads before DataContext is set.
        /// </summary>
        public DataReceivedConfigurationView(DataReceivedConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
