using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ClipMatrixCellView.xaml
/// </summary>
public partial class ClipMatrixCellView : UserControl
{

}
