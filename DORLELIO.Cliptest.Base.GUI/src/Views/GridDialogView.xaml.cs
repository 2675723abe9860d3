/*
 * Code-behind for the grid dialog view that focuses the OK button once, on first load; the Loaded
 * handler removes itself, so later loads leave focus alone.
 */
using System.Windows;
using System.Windows.Controls;

using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Views
{
    public partial class GridDialogView : UserControl
    {
        public GridDialogView()
        {
            InitializeComponent();
            Loaded += DialogView_Loaded;
        }

        private void DialogView_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= DialogView_Loaded;
            btnOk.Focus();
        }
    }
}
