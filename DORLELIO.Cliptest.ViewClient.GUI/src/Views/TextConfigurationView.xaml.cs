/*
 * Code-behind that only loads the control's XAML content and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    public partial class TextConfigurationView : UserControl
    {
        public TextConfigurationView()
        {
            InitializeComponent();
        }
    }
}
