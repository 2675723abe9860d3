/*
 * Code-behind for the RFID settings view; the constructor only loads the XAML layout and sets no
 * DataContext.
 */
using System.Windows.Controls;
using DORLELIO.PrintProcessor.Configurator.ViewModels;

namespace DORLELIO.PrintProcessor.Configurator.Views
{
    /// <summary>
    /// Interaktionslogik für RfidView.xaml
    /// </summary>
    public partial class RfidView : UserControl
    {
        public RfidView()
        {
            InitializeComponent();
  
        }
    }
}
