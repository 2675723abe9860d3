/*
 * Code-behind for a WPF user control that edits timer-elapsed settings; the view-model constructor
 * builds the XAML visuals first, then binds the given view model as DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for TimerElapsedConfigurationView.xaml
    /// </summary>
    public partial class TimerElapsedConfigurationView : UserControl
    {
        public TimerElapsedConfigurationView() => InitializeComponent();

        public TimerElapsedConfigurationView(TimerElapsedConfigurationViewModel viewModel) : this()
            => DataContext = viewModel;
    }
}
