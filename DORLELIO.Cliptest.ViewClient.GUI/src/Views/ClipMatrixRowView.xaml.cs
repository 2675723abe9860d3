using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ClipMatrixRowView.xaml
/// </summary>
public partial class ClipMatrixRowView : UserControl
{

}
