/*
 * Loads the XAML-defined statistic data layout when constructed; it has no other logic.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für StatisticDataView.xaml
/// </summary>
public partial class StatisticDataView : UserControl
{
    public StatisticDataView() => this.InitializeComponent();
}
