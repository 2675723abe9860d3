/*
 * Code-behind for the endpoint selection view; it only loads the XAML-defined layout through
 * InitializeComponent.
 */
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for EndpointsDialogView.xaml
    /// </summary>
    public partial class EndpointsDialogView : UserControl
    {
        public EndpointsDialogView()
        {
            InitializeComponent();
        }
    }
}
