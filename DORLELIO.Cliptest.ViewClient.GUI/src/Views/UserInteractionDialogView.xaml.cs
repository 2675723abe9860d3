using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for UserInteractionDialogView.xaml
/// </summary>
public partial class UserInteractionDialogView : UserControl
{

}
