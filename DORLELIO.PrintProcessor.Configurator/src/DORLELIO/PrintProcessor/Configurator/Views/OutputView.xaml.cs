/*
 * Code-behind for the output settings view; the constructor only loads the XAML layout and sets no
 * DataContext.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;
using DORLELIO.PrintProcessor.Configurator.ViewModels;

namespace DORLELIO.PrintProcessor.Configurator.Views
{
    /// <summary>
    /// Interaktionslogik für OutputView.xaml
    /// </summary>
    public partial class OutputView : UserControl
    {
        public OutputView()
        {
            InitializeComponent();

        }
    }
}
