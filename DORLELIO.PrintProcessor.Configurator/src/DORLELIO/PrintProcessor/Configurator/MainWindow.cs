/*
 * Main Telerik RadWindow of the configurator.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Office2016Palette = Telerik.Windows.Controls.Office2016Palette;

namespace DORLELIO.PrintProcessor.Configurator
{
    public partial class MainWindow : RadWindow
    {
        public MainWindow()
        {
            
            // The theme is applied before InitializeComponent so that the window's controls are
            // created with it.
            App.ConfigureApplicationTheme();


            InitializeComponent();
        }


    }
}
