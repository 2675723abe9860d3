/*
 * Code-behind for a user control that only builds its XAML-defined content when constructed, with
 * no added logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for ListLayoutView.xaml
    /// </summary>
    public partial class ListLayoutView : UserControl
    {
        public ListLayoutView()
        {
            InitializeComponent();
        }
    }
}
