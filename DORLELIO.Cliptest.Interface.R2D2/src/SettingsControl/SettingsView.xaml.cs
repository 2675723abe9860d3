/*
 * Code-behind for a settings user control; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Interface.R2D2.SettingsControl
{
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            this.InitializeComponent();
        }
    }
}
