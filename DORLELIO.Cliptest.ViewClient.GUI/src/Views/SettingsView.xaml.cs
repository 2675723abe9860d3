/*
 * Code-behind for a WPF user control whose content lives in XAML.
 */
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            // Builds the visual tree from markup.
            InitializeComponent();
        }
    }
}
