/*
 * WPF code-behind that loads the control's XAML, then optionally makes a provider view model the
 * binding source.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.SerialPortFeatureProvider.Configuration
{
    /// <summary>
    /// 串口通讯配置视图
    /// </summary>
    public partial class ProviderConfigurationView : UserControl
    {
        public ProviderConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calling this() first means InitializeComponent runs before the view model is assigned as
        /// DataContext.
        /// </summary>
        public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
