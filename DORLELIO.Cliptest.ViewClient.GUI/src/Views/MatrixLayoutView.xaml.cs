using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for MatrixLayoutView.xaml
/// </summary>
public partial class MatrixLayoutView : UserControl
{

}
