using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for TextView.xaml
/// </summary>
public partial class TextView : UserControl
{
}
