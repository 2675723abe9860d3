/*
 * WPF user control for the handle-scan settings; the view-model constructor first runs the plain
 * one to load the XAML, then binds the view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Actions.HandleScanConfiguration
{
    public partial class HandleScanConfigurationView : UserControl
    {
        public HandleScanConfigurationView()
        {
            InitializeComponent();
        }

        public HandleScanConfigurationView(HandleScanConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
