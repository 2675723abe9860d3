using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ProgressView.xaml
/// </summary>
public partial class ProgressView : UserControl
{
}
