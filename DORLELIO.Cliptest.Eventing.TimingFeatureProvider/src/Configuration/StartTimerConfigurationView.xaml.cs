/*
 * Code-behind for a WPF user control that edits start-timer settings; the view-model constructor
 * builds the XAML visuals first, then binds the given view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for StartTimerConfigurationView.xaml
    /// </summary>
    public partial class StartTimerConfigurationView : UserControl
    {
        public StartTimerConfigurationView() => InitializeComponent();

        public StartTimerConfigurationView(StartTimerConfigurationViewModel viewModel) : this()
            => DataContext = viewModel;
    }
}
