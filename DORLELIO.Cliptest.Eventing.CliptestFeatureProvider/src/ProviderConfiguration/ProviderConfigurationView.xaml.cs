/*
 * WPF user control for the provider configuration; the view-model constructor calls the
 * parameterless one, which loads the XAML, and then sets DataContext.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration {
  /// <summary>
  /// Interaktionslogik für ProviderConfigurationView.xaml
  /// </summary>
  public partial class ProviderConfigurationView : UserControl {
    public ProviderConfigurationView() {
      InitializeComponent();
    }

    public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this() {
      DataContext = viewModel;
    }
  }
}
