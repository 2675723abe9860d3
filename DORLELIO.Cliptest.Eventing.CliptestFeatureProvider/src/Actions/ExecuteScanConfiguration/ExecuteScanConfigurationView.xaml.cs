/*
 * WPF user control for the execute-scan configuration; the view-model constructor chains to the
 * parameterless one, so the XAML loads before DataContext is bound.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Actions.ExecuteScanConfiguration {
  /// <summary>
  /// Interaktionslogik für ExecuteScanConfigurationView.xaml
  /// </summary>
  public partial class ExecuteScanConfigurationView : UserControl {
    public ExecuteScanConfigurationView() {
      InitializeComponent();
    }

    public ExecuteScanConfigurationView(ExecuteScanConfigurationViewModel viewModel) : this() {
      DataContext = viewModel;
    }
  }
}
