using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ImageView.xaml
/// </summary>
public partial class ImageView : UserControl
{
}
