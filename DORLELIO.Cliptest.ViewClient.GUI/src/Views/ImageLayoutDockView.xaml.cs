/*
 * On first load, gives an ImageLayoutDockViewModel data context a reference to the control's
 * ImageScrollViewer; with no data context or another type, it does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    public partial class ImageLayoutDockView : UserControl
    {

        /// <summary>
        /// Filled from DataContext on load; stays null if the context is not an
        /// ImageLayoutDockViewModel.
        /// </summary>
        private ImageLayoutDockViewModel _viewModel;
        public ImageLayoutDockView()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(UserControl_Loaded);

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= new RoutedEventHandler(UserControl_Loaded);

            _viewModel = this.DataContext as ImageLayoutDockViewModel;

            if (_viewModel == null)
                return;
            _viewModel.ImageScrollViewer = ImageScrollViewer;
            

        }
    }
}
