using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.ProviderConfiguration;

/// <summary>
/// Interaction logic for ProviderConfigurationView.xaml
/// </summary>
public partial class ProviderConfigurationView : UserControl
{
}
