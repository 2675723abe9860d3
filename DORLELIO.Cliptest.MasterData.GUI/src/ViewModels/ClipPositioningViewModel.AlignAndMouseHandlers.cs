/*
 * Lays out the clips not yet placed on the board (those with a negative Top) as a paged horizontal
 * strip, and lets the user drag a clip from that strip onto the board with the mouse. A clip's
 * position is either absolute pixels in the positioning area (strip layout) or a fraction of the
 * board layout size (placed). The three drag handlers share _MouseOverDragableItem, _IsMouseDown,
 * _OfsX/_OfsY and _TempX/_TempY: mouse-down sets them, mouse-move uses and updates them, and
 * mouse-up clears them. CheckImageFile vets an image file by its size and by whether it can be
 * loaded.
 */
#region using directives

#region System
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
#endregion

#region Others
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Library.FontAwesome.WPF;
using Telerik.Windows.Controls;
#endregion

using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes; 
#endregion

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public partial class ClipPositioningViewModel : PageViewModelBase
    {
        #region Properties
        #region Common
        private void AlignClips()
        {
            double cx = 0;
            double dx = 0;
            double cy = 0;
            int i;
            if (_positioningAreaActualHeight == 0)
            {
                return;
            }
            if (_positioningAreaActualWidth == 0)
            {
                return;
            }

            var visibleClipsCount = AvailableClips.Where(c => c.Top < 0).Count();
            // Example: with an area 1000 wide and Diameter 40, (1000 - 260) / 45 truncates to 16
            // clips per page; a narrower area can give 0, which is raised to 1.
            _clipsPerPage = (int)((_positioningAreaActualWidth - (220 + Diameter)) / (Diameter + 5));
            if (_clipsPerPage == 0)
            {
                _clipsPerPage = 1;
            }
            cx = 110 + Diameter / 2;
            // The step spreads the page over the width minus 220 pixels of margin; with the
            // numbers above, cx starts at 130 and dx = 0.78 / 16 * 1000 = 48.75.
            dx = (1d - 220d / _positioningAreaActualWidth) / _clipsPerPage * _positioningAreaActualWidth;

            // With a positive PositioningAreHeight this Top is negative, so an aligned clip still
            // counts as a strip clip on the next pass.
            cy = -PositioningAreHeight / 2;
            i = 0;

            // Steps back one page when the current page starts exactly past the last clip. For
            // example, 32 strip clips at 16 per page leave page 2 empty, so it becomes page 1.
            // This only happens when the count is an exact multiple.
            if (_currentPage > 0
                && visibleClipsCount / _clipsPerPage == _currentPage
                && visibleClipsCount % _clipsPerPage == 0)
            {
                _currentPage--;
            }

            // Every strip clip is hidden and made relative first; only indices from _clipsPerPage
            // * _currentPage up to the next page boundary are shown. For example, page 1 at 16 per
            // page shows indices 16 to 31.
            foreach (var clip in AvailableClips.Where(c => c.Top < 0))
            {
                clip.IsVisible = false;
                clip.LeftIsAbsolute = false;
                clip.TopIsAbsolute = false;

                if (i >= _clipsPerPage * _currentPage
                    && i < _clipsPerPage * (_currentPage + 1))
                {
                    clip.IsVisible = true;
                    clip.Left = cx;
                    clip.LeftIsAbsolute = true;
                    cx += dx;
                    clip.TopIsAbsolute = true;
                    clip.Top = cy;
                }
                i++;
            }
        }

        #endregion

        #endregion

        #region Methods

        #region Initialization / Resource management

        #endregion

        #region Event trigger methods

        private void LoadClipPositioning()
        {
            // A Top of -1 sends every clip to the strip, with a default icon and the Solid style.
            foreach (var clip in AvailableClips)
            {
                clip.Top = -1;
                clip.IconNumber = 0xF111;
                clip.IconStyle = FontAwesomeStyle.Solid;
            }
            AlignClips();
            ClipPositioningDataChanged = true;
        }

        private void ResetCaptionText()
        {
            AvailableClips.Clear();
            BoardImage = null;
            ZoomControlIsVisible = false;
            ZoomIsEnabled = false;
            ImageId = Guid.Empty;
        }

        public void MouseLeftButtonDown_Handler(UIElement source, double x, double y)
        {
            // Without a laid-out board no drag starts, so _IsMouseDown stays false and
            // MouseMove_Handler never divides by the board size.
            if (_boardLayoutActualHeight == 0)
            {
                return;
            }
            if (_boardLayoutActualWidth == 0)
            {
                return;
            }

            var presenter = source.GetVisualParent<ContentPresenter>();
            if (presenter != null)
            {
                // When no presenter is found, the field keeps its earlier value, which mouse-up
                // resets to null.
                _MouseOverDragableItem = presenter.Content as PositioningClipViewModel;
            }
            if (_MouseOverDragableItem == null)
            {
                return;
            }

            _MouseOverDragableItem.IsSelected = true;
            // A strip clip picked up with ApplyStyleOnQuickPositioning on takes the currently
            // selected icon and style.
            if (_MouseOverDragableItem.Top < 0 && ApplyStyleOnQuickPositioning)
            {
                _MouseOverDragableItem.IconNumber = SelectedIcon.Number;
                _MouseOverDragableItem.IconStyle = SelectedIconStyle;
            }

            // Capturing the mouse keeps move and up events going to source even after the pointer
            // leaves it.
            Mouse.Capture(source);
            _IsMouseDown = true;

            if (_MouseOverDragableItem.LeftIsAbsolute)
            {
                _OfsX = _MouseOverDragableItem.Left;
                _MouseOverDragableItem.LeftIsAbsolute = false;
            }
            else
            {
                // Turns a board fraction into pixels in the positioning area, with the board
                // centred in it. For example, area 1000, board 800 and Left 0.5 give 0.5 * 800 +
                // 100 = 500.
                _OfsX = _MouseOverDragableItem.Left * _boardLayoutActualWidth
                    + (_positioningAreaActualWidth - _boardLayoutActualWidth) / 2;
            }
            _TempX = x;

            if (_MouseOverDragableItem.TopIsAbsolute)
            {
                _OfsY = _MouseOverDragableItem.Top;
                _MouseOverDragableItem.TopIsAbsolute = false;
            }
            else
            {
                _OfsY = _MouseOverDragableItem.Top * _boardLayoutActualHeight
                    + (_positioningAreaActualHeight - _boardLayoutActualHeight) / 2;
            }
            _TempY = y;

            ClipPositioningDataChanged = true;
        }

        public void MouseMove_Handler(UIElement source, double x, double y)
        {
            if (!_IsMouseDown)
            {
                return;
            }
            if (_MouseOverDragableItem == null)
            {
                return;
            }

            var presenter = source.GetVisualParent<ContentPresenter>();
            if (presenter != null)
            {
                presenter.Cursor = Cursors.ScrollAll;
            }

            // Adds the movement since the last event to the pixel offset, then converts it back
            // into a board fraction. For example, moving +40 from 500 gives (540 - 100) / 800 =
            // 0.55. A clip dropped above the board keeps a negative Top.
            _OfsX += x - _TempX;
            _MouseOverDragableItem.Left = (_OfsX
                - (_positioningAreaActualWidth - _boardLayoutActualWidth) / 2) / _boardLayoutActualWidth;
            _MouseOverDragableItem.LeftIsAbsolute = false;
            _TempX = x;

            _OfsY += y - _TempY;
            _MouseOverDragableItem.Top = (_OfsY
                - (_positioningAreaActualHeight - _boardLayoutActualHeight) / 2) / _boardLayoutActualHeight;
            _MouseOverDragableItem.TopIsAbsolute = false;
            _TempY = y;

            ClipPositioningDataChanged = true;
        }

        public void MouseLeftButtonUp_Handler(UIElement source)
        {
            if (_MouseOverDragableItem != null)
            {
                _MouseOverDragableItem.IsSelected = false;
                // A clip released off the board is hidden and put back into the strip layout.
                if (_MouseOverDragableItem.Top < 0)
                {
                    _MouseOverDragableItem.IsVisible = false;
                    AlignClips();
                }
            }

            var presenter = source.GetVisualParent<ContentPresenter>();
            if (presenter != null)
            {
                presenter.Cursor = Cursors.Arrow;
            }
            // Re-aligns the strip so that a clip placed on the board no longer takes a slot in it.
            AlignClips();

            // Releasing the capture and clearing the drag state means later moves are ignored
            // until the next button-down.
            Mouse.Capture(null);
            _IsMouseDown = false;
            _MouseOverDragableItem = null;
            ClipPositioningDataChanged = true;
        }

        public void MouseEnter_Handler(UIElement source)
        {
            if (_boardLayoutActualHeight == 0)
            {
                return;
            }
            if (_boardLayoutActualWidth == 0)
            {
                return;
            }

            var presenter = source.GetVisualParent<ContentPresenter>();
            if (presenter != null)
            {
                // The hand cursor appears only once the board has a size, matching the condition
                // under which a drag can start.
                presenter.Cursor = Cursors.Hand;
            }
        }

        public void MouseLeave_Handler(UIElement source)
        {
            var presenter = source.GetVisualParent<ContentPresenter>();
            if (presenter != null)
            {
                presenter.Cursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// 檢查圖檔尺寸、大小、檔案是否毀損
        /// </summary>
        /// <param name="filename">圖檔檔名</param>
        /// <returns>圖檔檢查結果</returns>
        private CheckImageFileResults CheckImageFile(string filename)
        {
            var info = new FileInfo(filename);
            // Integer division truncates, so only files of at least 9 MiB are rejected. For
            // example, 8.9 MiB gives 8, which passes.
            if (info.Length / 1024 / 1024 > 8) // 8M
            {
                return CheckImageFileResults.FileSizeExceeded;
            }
            try
            {
                // Any exception while opening the file as a GDI+ image or creating a Graphics on
                // it is reported as FileDamaged.
                using (var img = System.Drawing.Image.FromFile(filename))
                using (System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(img))
                {
                    var formate = img.RawFormat;
                }
            }
            catch (Exception)
            {
                return CheckImageFileResults.FileDamaged;
            }
            return CheckImageFileResults.Correct;
        }

        #endregion

        #endregion
    }
}
