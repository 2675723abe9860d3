using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für LogDebugView.xaml
/// </summary>
public partial class LogDebugView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; this view sets no DataContext itself.
    /// </summary>
    public LogDebugView() => InitializeComponent();
}
