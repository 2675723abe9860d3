using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für OperatorsListView.xaml
/// </summary>
public partial class OperatorsListView : UserControl
{
    /// <summary>
    /// Loads the XAML layout; this view sets no DataContext itself.
    /// </summary>
    public OperatorsListView() => InitializeComponent();
}
