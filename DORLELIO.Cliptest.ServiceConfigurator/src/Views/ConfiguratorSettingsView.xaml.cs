namespace DORLELIO.Cliptest.Service.GUI.Views;

using System.Windows.Controls;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

public partial class ConfiguratorSettingsView : UserControl
{
}
