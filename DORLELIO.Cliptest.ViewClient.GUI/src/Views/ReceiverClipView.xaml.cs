using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für ReceiverClipView.xaml
/// </summary>
public partial class ReceiverClipView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; this view sets no DataContext itself.
    /// </summary>
    public ReceiverClipView() => this.InitializeComponent();
}
