/*
 * Code-behind for the logging settings view; the constructor only loads the XAML layout and sets
 * no DataContext.
 */
using DORLELIO.PrintProcessor.Configurator.ViewModels;
using Telerik.Windows.Controls;
using System.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.Views
{
    /// <summary>
    /// Interaktionslogik für LoggingView.xaml
    /// </summary>
    public partial class LoggingView : UserControl
    {
        public LoggingView()
        {
            InitializeComponent();

        }
    }
}
