/*
 * Code-behind for the database settings view; the constructor only loads the XAML layout and sets
 * no DataContext.
 */
using System.Windows.Controls;
using DORLELIO.PrintProcessor.Configurator.ViewModels;

namespace DORLELIO.PrintProcessor.Configurator.Views
{
    /// <summary>
    /// Interaktionslogik für DatabaseView.xaml
    /// </summary>
    public partial class DatabaseView : UserControl
    {
        public DatabaseView()
        {
            InitializeComponent();

        }
    }
}
