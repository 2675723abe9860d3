/*
 * Loads the XAML-defined operator header settings layout when constructed; it has no other logic.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für OperatorHeaderSettingsView.xaml
/// </summary>
public partial class OperatorHeaderSettingsView : UserControl
{
    public OperatorHeaderSettingsView() => this.InitializeComponent();
}
