/*
 * Forwards mouse and size events from the positioning canvas to its view model, with mouse
 * positions measured relative to PositioningArea. On the first Loaded, it reads DataContext once
 * as a ClipPositioningViewModel and sends the initial area and image sizes. If that cast fails,
 * the view-model calls are skipped in every handler. Left-button down captures the mouse on the
 * sender so moves keep arriving during a drag, and button up releases the capture.
 */
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    public partial class ClipPositioningView : System.Windows.Controls.UserControl
    {
        private ClipPositioningViewModel? _viewModel;

        public ClipPositioningView()
        {
            InitializeComponent();
            Loaded += SyncUiBounds;
        }

        #region About sync UI bounds
        private void SyncUiBounds(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so the view model is fetched and sized only on the first Loaded, even
            // if the control is loaded again later.
            Loaded -= SyncUiBounds;

            _viewModel = DataContext as ClipPositioningViewModel;
            if (_viewModel == null) return;
            // Both pairs are passed height before width, for the area first and then the image.
            _viewModel.SizeChanged_Handler(PositioningArea.ActualHeight, PositioningArea.ActualWidth, BoardLayoutImage.ActualHeight, BoardLayoutImage.ActualWidth);
        }
        #endregion

        #region Mouse triggers
        private void ClipMatrix_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel == null) return;

            var uiElObj = sender as UIElement;
            System.Windows.Input.Mouse.Capture(uiElObj); // For canvas dragging when cursor doesn't on the target item

            _viewModel.MouseLeftButtonDown_Handler(uiElObj, e.GetPosition(PositioningArea).X, e.GetPosition(PositioningArea).Y);
        }

        private void ClipMatrix_MouseMove(object sender, MouseEventArgs e)
        {
            if (_viewModel == null) return;
            var uiElObj = sender as UIElement;
            _viewModel.MouseMove_Handler(uiElObj, e.GetPosition(PositioningArea).X, e.GetPosition(PositioningArea).Y);
        }

        private void ClipMatrix_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases capture before the null check, so the mouse is freed even when no view
            // model is present.
            System.Windows.Input.Mouse.Capture(null);
            if (_viewModel == null) return;
            var uiElObj = sender as UIElement;
            _viewModel.MouseLeftButtonUp_Handler(uiElObj);
        }

        private void ClipMatrix_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_viewModel == null) return;
            var uiElObj = sender as UIElement;
            _viewModel.MouseEnter_Handler(uiElObj);
        }

        private void ClipMatrix_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_viewModel == null) return;
            var uiElObj = sender as UIElement;
            _viewModel.MouseLeave_Handler(uiElObj);
        }
        #endregion

        #region About sizes
        /// <summary>
        /// Sends the current sizes of both elements, not only the sender's, so the view model
        /// always receives a complete set.
        /// </summary>
        private void Area_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_viewModel == null) return;
            _viewModel.SizeChanged_Handler(PositioningArea.ActualHeight, PositioningArea.ActualWidth, BoardLayoutImage.ActualHeight, BoardLayoutImage.ActualWidth);
        }
        #endregion
    }
}
