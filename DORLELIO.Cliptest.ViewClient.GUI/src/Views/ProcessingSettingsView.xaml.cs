/*
 * Loads the XAML-defined processing settings layout when constructed; it has no other logic.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaktionslogik für ProcessingSettingsView.xaml
/// </summary>
public partial class ProcessingSettingsView : UserControl
{
    public ProcessingSettingsView() => this.InitializeComponent();
}
