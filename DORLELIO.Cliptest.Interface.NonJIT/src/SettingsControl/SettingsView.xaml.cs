/*
 * WPF user control whose content is built from its paired XAML markup.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Interface.NonJIT.SettingsControl
{
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
