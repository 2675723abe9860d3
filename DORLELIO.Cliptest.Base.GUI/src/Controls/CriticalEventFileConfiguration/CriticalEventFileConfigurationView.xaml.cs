/*
 * Code-behind for a WPF user control whose only behaviour is building its XAML-defined layout when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration;

namespace DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration
{
    /// <summary>
    /// Interaction logic for CriticalEventFileConfigurationView.xaml
    /// </summary>
    public partial class CriticalEventFileConfigurationView : UserControl
    {
        public CriticalEventFileConfigurationView()
        {
            // Loads the compiled XAML markup; without this call the control shows no content.
            InitializeComponent();
        }
    }
}
