/*
 * Code-behind for the license view; the constructor only loads the XAML layout and sets no
 * DataContext.
 */
using System.Windows; 
using System.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.Views
{
    /// <summary>
    /// Interaktionslogik für LicenseView.xaml
    /// </summary>
    public partial class LicenseView : UserControl
    {
        public LicenseView()
        {
            InitializeComponent();

        }
    }
}
