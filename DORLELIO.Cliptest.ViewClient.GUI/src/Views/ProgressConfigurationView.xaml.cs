/*
 * Code-behind that only loads the control's XAML content, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    public partial class ProgressConfigurationView : UserControl
    {
        public ProgressConfigurationView()
        {
            InitializeComponent();
        }
    }
}
