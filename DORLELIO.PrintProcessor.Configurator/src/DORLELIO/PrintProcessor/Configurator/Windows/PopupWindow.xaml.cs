/*
 * Telerik RadWindow used as a popup; its constructor only loads the window's XAML content.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.Windows
{
    /// <summary>
    /// Interaktionslogik für PopupWindow.xaml
    /// </summary>
    public partial class PopupWindow : RadWindow
    {
        public PopupWindow()
        {
            InitializeComponent();
        }
    }
}
