using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.MqttClientFeatureProvider.Configuration
{
  /// <summary>
  /// Interaction logic for ProviderConfigurationView.xaml
  /// </summary>
  public partial class ProviderConfigurationView : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ProviderConfigurationView"/> class.
    /// </summary>
    public ProviderConfigurationView()
    {
      // Builds the visual tree from the XAML, so it must run before any code touches the control's
      // parts.
      InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProviderConfigurationView"/> class.
    /// </summary>
    public ProviderConfigurationView(ProviderConfigurationViewModel viewModel)
      : this()
    {
      // Bindings in the XAML resolve against this model; setting it after InitializeComponent
      // means the parameterless constructor runs first and the parts it builds stay unbound until
      // now.
      this.DataContext = viewModel;
    }
  }
}
