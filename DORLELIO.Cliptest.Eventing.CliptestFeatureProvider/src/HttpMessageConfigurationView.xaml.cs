/*
 * WPF code-behind: the view-model constructor first runs this() so the XAML is loaded, then
 * assigns DataContext so the control's bindings read from that view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for HttpMessageConfigurationView.xaml
    /// </summary>
    public partial class HttpMessageConfigurationView : UserControl
    {
        public HttpMessageConfigurationView()
        {
            this.InitializeComponent();
        }

        public HttpMessageConfigurationView(HttpMessageConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
