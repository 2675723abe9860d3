/*
 * Loads the XAML-defined monitor settings layout when constructed; it has no other logic.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für MonitorSettingsView.xaml
/// </summary>
public partial class MonitorSettingsView : UserControl
{
    public MonitorSettingsView() => this.InitializeComponent();
}
