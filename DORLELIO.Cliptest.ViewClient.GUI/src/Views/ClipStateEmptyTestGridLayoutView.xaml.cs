using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ClipStateEmptyTestGridLayoutView.xaml
/// </summary>
public partial class ClipStateEmptyTestGridLayoutView : UserControl
{
    public ClipStateEmptyTestGridLayoutView() => InitializeComponent();

}
