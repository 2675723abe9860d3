namespace DORLELIO.Cliptest.Service.GUI.Views;

using System.Windows.Controls;
using DORLELIO.Cliptest.Base.GUI.ViewModel;

public partial class ConfiguratorSettingsView : UserControl
{
}
