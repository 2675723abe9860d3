/*
 * WPF user control for the write-file configuration; the view-model overload first runs
 * InitializeComponent through this(), then binds the view model as DataContext.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Actions.WriteFileConfiguration {
  /// <summary>
  /// Interaktionslogik für WriteFileConfigurationView.xaml
  /// </summary>
  public partial class WriteFileConfigurationView : UserControl {
    public WriteFileConfigurationView() {
      InitializeComponent();
    }

    public WriteFileConfigurationView(WriteFileConfigurationViewModel viewModel) : this() {
      DataContext = viewModel;
    }
  }
}
