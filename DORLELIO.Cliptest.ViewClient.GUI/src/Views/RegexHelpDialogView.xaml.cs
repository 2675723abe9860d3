using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for RegexHelpDialogView.xaml
/// </summary>
public partial class RegexHelpDialogView : UserControl
{

}
