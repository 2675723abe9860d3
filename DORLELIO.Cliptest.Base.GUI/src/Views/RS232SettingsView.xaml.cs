/*
 * Code-behind for a user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Views;

public partial class RS232SettingsView : UserControl
{
    public RS232SettingsView()
    {
        // Builds the child elements declared in the matching XAML markup.
        InitializeComponent();
    }
}
