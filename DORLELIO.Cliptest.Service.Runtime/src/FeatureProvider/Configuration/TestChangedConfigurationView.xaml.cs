namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaktionslogik für TestChangedConfigurationView.xaml
    /// </summary>
    public class TestChangedConfigurationView : System.Windows.Controls.UserControl
    {
    }
}
