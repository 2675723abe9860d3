using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ClipStateGridLayoutView.xaml
/// </summary>
public partial class ClipStateGridLayoutView : UserControl
{
    public ClipStateGridLayoutView() => InitializeComponent();

}
