/*
 * Code-behind for the general settings view; the constructor only loads the XAML layout and sets
 * no DataContext.
 */
using DORLELIO.PrintProcessor.Configurator.ViewModels;
using System.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.Views
{
    /// <summary>
    /// Interaktionslogik für GeneralView.xaml
    /// </summary>
    public partial class GeneralView : UserControl
    {
        public GeneralView()
        {
            InitializeComponent();
        }


    }
}
