/*
 * WPF user control code-behind; its constructor loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Interface.Ceres.SettingsControl;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
