/*
 * Copies the clip positions shown on this page onto the matching clips of another board, then
 * saves that board by sending a message that holds a clone of it and a Base64 PNG of the current
 * board image. The clip data is updated first, then the image is encoded, then the message is
 * built and sent. Size changes store the positioning area and board layout sizes before the clips
 * are realigned. Disposal detaches the communication handlers once.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.Views;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.MasterData.GUI.Properties;
using DORLELIO.Cliptest.MasterData.GUI.Views;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// A ViewModel class for the clip positioning page.
    /// </summary>
    public partial class ClipPositioningViewModel : PageViewModelBase
    {
        #region Public Methods

        /// <summary>
        /// Takes heights before widths. All four fields are stored before AlignClips is called.
        /// </summary>
        public void SizeChanged_Handler(double positioningAreaActualHeight, double positioningAreaActualWidth,
            double boardLayoutActualHeight, double boardLayoutActualWidth)
        {
            _positioningAreaActualWidth = positioningAreaActualWidth;
            _positioningAreaActualHeight = positioningAreaActualHeight;
            _boardLayoutActualWidth = boardLayoutActualWidth;
            _boardLayoutActualHeight = boardLayoutActualHeight;

            AlignClips();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The dialog argument is not used; confirming the dialog only starts the KSK auto-arrange.
        /// </summary>
        private void AutoArrangeWithKSK_ActionHandler(ConfirmDialogViewModel dialog)
        {
            AutoArrangeClipsWithKSK();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Compares by Id only, so another Board instance with the selected board's Id counts as
        /// selected.
        /// </summary>
        private bool IsNotSelectedBoard(Board b)
        {
            return b.Id != SelectedBoard.Id;
        }

        /// <summary>
        /// Forwards the destination board and strict-filter choice from the clone dialog.
        /// </summary>
        private void CloneClipPositioningDialog_ActionHandler(CloneClipPositioningDialogViewModel model)
        {
            CloneAction(model.Destination, model.StrictFilter);
        }

        private void ResetClipPositioningDataChanged()
        {
            ClipPositioningDataChanged = false;
        }

        #endregion Private Methods

        #region ClipPositioning Command Definition

        /// <summary>
        /// The progress dialog is shown first, then each available clip is matched against the
        /// destination board's clips.
        /// </summary>
        private async void CloneAction(Board board, bool strictFilter)
        {
            DORLELIO.Cliptest.Base.GUI.Dialogs.DialogManager.ShowProgressDialog(Resources.BoardDesignerClipPositioningSaveProgressTitle,
                Resources.BoardDesignerClipPositioningSaveProgressMessage, MainWindow, Base.GUI.Enums.DialogSize.Medium);

            // Update the chosen board based on the clip positioning result
            foreach (PositioningClipViewModel clp in AvailableClips)
            {
                // Each clip has its own try, so an exception on one clip is logged and the loop
                // moves on to the next.
                try
                {
                    // By default a clip matches on LED alone. The query is deferred, so Any, First
                    // and Count each evaluate it again against board.Clips.
                    var clipCopy = board.Clips.Where(clip => clip.LED == clp.LED);

                    // In strict mode an empty or null KSK type in the view model matches only
                    // board clips with no KSK type. Otherwise the names must be equal: "A" matches
                    // a clip whose KSKType.Name is "A", not one whose KSKType is null.
                    if (strictFilter == true)
                    {
                        // If specified as strict, the address and the KSK type have to match as well
                        clipCopy = board.Clips.Where(clip => clip.LED == clp.LED && clip.Address == clp.Address
                            && (string.IsNullOrEmpty(clp.KSKType)
                                ? clip.KSKType == null
                                : clip.KSKType != null && clp.KSKType == clip.KSKType.Name));
                    }

                    if (clipCopy.Any())
                    {
                        // Add the positioning data to the first matching clip of the chosen board
                        Clip clip = clipCopy.First();
                        clip.Left = clp.Left;
                        clip.Top = clp.Top;
                        clip.IconStyle = clp.IconStyle;
                        clip.IconNumber = clp.IconNumber;

                        // With two or more matches only the first one gets the position and icon
                        // data, and a warning naming both boards and the LED is written to the log
                        // file.
                        if (clipCopy.Count() > 1)
                        {
                            Logger.Log(Base.DataTypes.Enums.LogLevels.Warn,
                                string.Format(Resources.ClipPositioningViewModel_ClipOrderSavingHelperMethod_PositioningOfSelectedClipFailed,
                                this.SelectedBoard.Title, board.Title, clp.LED), Base.DataTypes.Enums.LogDestination.File);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex);
                }
            }

            // Serialize the board design image to a byte array.
            byte[] imageBytes = null;
            // BoardImage becomes the single frame of a PNG, and its bytes are later sent as Base64
            // text.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(BoardImage));

            using (MemoryStream memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                imageBytes = memoryStream.ToArray();
            }

            // Update the current board image ID
            board.ImageId = ImageId;

            // Store any changes in a clip positioning message
            BoardPositioningMessage msg =
                new BoardPositioningMessage(board.Clone() as Board, Convert.ToBase64String(imageBytes));

            // The board is cloned after ImageId is set, so the message carries the updated clips
            // and image id.
            Communication.SendBoardPositioningMessage(ProcessActions.MasterDataSave, msg);
        }

        /// <summary>
        /// Completely disposes this ViewModel.
        /// </summary>
        /// <param name="disposing">Determines if managed ressources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // The _disposed flag makes a second Dispose call do nothing.
            if (_disposed == false)
            {
                // The event handlers are only removed when called with disposing true, so the
                // object can't keep receiving responses afterwards.
                if (disposing == true)
                {
                    // Unregister event handler
                    Communication.ResponseReceived -= this.Communication_ResponseReceived;
                    Communication.ExceptionOccured -= this.Communication_ExceptionOccured;
                }

                _disposed = true;
            }
        }

        #endregion ClipPositioning Command Definition
    }
}
