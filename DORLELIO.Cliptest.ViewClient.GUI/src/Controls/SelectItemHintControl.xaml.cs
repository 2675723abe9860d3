using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Controls;

/// <summary>
/// Interaction logic for SelectItemHintControl.xaml
/// </summary>
public partial class SelectItemHintControl : UserControl
{
}
