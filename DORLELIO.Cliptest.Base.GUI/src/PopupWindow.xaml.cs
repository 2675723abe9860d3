/*
 * Closes this window when its DataContext, if a DialogViewModelBase, raises RequestClose. The
 * Loaded handler detaches itself so the subscription is made once, and the DataContext must
 * already be set by then. The close handler unsubscribes before calling Close.
 */
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Base.GUI
{
    public partial class PopupWindow
    {

        public PopupWindow()
        {
            InitializeComponent();

            Loaded += PopupWindow_Loaded;
        }

        private void PopupWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Loaded -= PopupWindow_Loaded;

            var viewmodel = DataContext as DialogViewModelBase;
            if (viewmodel != null)
            {
                viewmodel.RequestClose += PopupViewModel_ClosePopupRequested;
            }
        }

        private void PopupViewModel_ClosePopupRequested(object sender, System.EventArgs e)
        {
            var viewmodel = sender as DialogViewModelBase;
            if (viewmodel != null)
            {
                viewmodel.RequestClose -= PopupViewModel_ClosePopupRequested;
            }

            // Close runs even when the sender is not a DialogViewModelBase.
            Close();
        }
    }
}
