using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for ImportMasterDataConfigurationView.xaml
    /// </summary>
    public partial class ImportMasterDataConfigurationView : UserControl
    {
    }
}
