using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for ClipReceivedConfigurationView.xaml
    /// </summary>
    public partial class ClipReceivedConfigurationView : UserControl
    {
    }
}
