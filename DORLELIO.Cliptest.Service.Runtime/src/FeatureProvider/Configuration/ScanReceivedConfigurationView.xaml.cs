namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für ScanReceivedConfigurationView.xaml
    /// </summary>
    public partial class ScanReceivedConfigurationView : System.Windows.Controls.UserControl
    {
    }
}
