/*
 * Code-behind for the confirm dialog view that moves keyboard focus to the OK button on first
 * load; the Loaded handler removes itself, so later loads leave focus alone.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Views
{
    public partial class ConfirmDialogView : UserControl
    {
        public ConfirmDialogView()
        {
            InitializeComponent();
            Loaded += ConfirmDialogView_Loaded;
        }

        private void ConfirmDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ConfirmDialogView_Loaded;
            btnOk.Focus();
        }
    }
}
