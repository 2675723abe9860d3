/*
 * Code-behind for a WPF user control that edits scheduler settings; the view-model constructor
 * builds the XAML visuals first, then binds the given view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for SchedulerConfigurationView.xaml
    /// </summary>
    public partial class SchedulerConfigurationView : UserControl
    {
        public SchedulerConfigurationView() => InitializeComponent();

        public SchedulerConfigurationView(SchedulerConfigurationViewModel viewModel) : this()
            => DataContext = viewModel;
    }
}
