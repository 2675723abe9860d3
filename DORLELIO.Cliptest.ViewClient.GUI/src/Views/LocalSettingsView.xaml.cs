/*
 * Loads the XAML-defined local settings layout when constructed; it has no other logic.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für LocalSettingsView.xaml
/// </summary>
public partial class LocalSettingsView : UserControl
{
    public LocalSettingsView() => this.InitializeComponent();
}
