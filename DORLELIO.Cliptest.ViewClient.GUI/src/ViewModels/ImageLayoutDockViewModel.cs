using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// Dashboard view model to draw a representation of the board during tests
    /// </summary>
    public partial class ImageLayoutDockViewModel : DashboardViewModelBase
    {
        #region private fields

        /// <summary>
        /// Current clips on the board (if currently tested)
        /// </summary>
        private ExtendedObservableCollection<ClipStatusViewModel> _currentClips;

        /// <summary>
        /// Settings for this dashboard view model
        /// </summary>
        private ImageLayoutSettingsViewModel _viewSettings;

        /// <summary>
        /// Current board image
        /// </summary>
        private BitmapImage _boardImage;

        /// <summary>
        /// Reference of the same name in the xaml file
        /// </summary>
        private ScrollViewer _imageScrollViewer;

        /// <summary>
        /// Visibility of the zoom control
        /// </summary>
        private Visibility _zoomControlVisibility;

        /// <summary>
        /// Current board
        /// </summary>
        private Board _currentBoard;

        /// <summary>
        /// Error occurred flag
        /// </summary>
        private bool _errorOccurred;

        #endregion
        #region public properties

        /// <summary>
        /// Current clips on the board (if currently tested)
        /// </summary>
        public ExtendedObservableCollection<ClipStatusViewModel> CurrentClips
        {
            get { return _currentClips; }
            set
            {
                if (value != _currentClips)
                {
                    _currentClips = value;
                    RaisePropertyChanged(nameof(CurrentClips));
                }
            }
        }

        /// <summary>
        /// Settings for this dashboard view model
        /// </summary>
        public ImageLayoutSettingsViewModel ViewSettings
        {
            get { return _viewSettings; }
            set
            {
                if (value != _viewSettings)
                {
                    _viewSettings = value;
                    RaisePropertyChanged(nameof(ViewSettings));
                }
            }
        }


        /// <summary>
        /// Current board image
        /// </summary>
        public BitmapImage BoardImage
        {
            get { return _boardImage; }
            set
            {
                if (value != _boardImage)
                {
                    _boardImage = value;
                    RaisePropertyChanged(nameof(BoardImage));
                }
            }
        }


        /// <summary>
        /// Reference of the same name in the xaml file
        /// </summary>
        public ScrollViewer ImageScrollViewer
        {
            get { return _imageScrollViewer; }
            set
            {
                // Returning early on the same instance keeps the ScrollChanged handler from being
                // attached twice to one viewer.
                if (value == _imageScrollViewer) return;

                // Detaching from the old viewer first means only one viewer at a time writes its
                // offsets into ViewSettings.
                if (_imageScrollViewer != null)
                {
                    _imageScrollViewer.ScrollChanged -= OnScrollChanged;
                }

                if (value != null)
                {
                    value.ScrollChanged += OnScrollChanged;
                }

                _imageScrollViewer = value;
                RaisePropertyChanged(nameof(ImageScrollViewer));
                // When a new viewer is attached, it is scrolled to the stored offsets right away,
                // so a reloaded view opens at the saved position.
                OnScrollChanged();
            }
        }

        /// <summary>
        /// Visibility of the zoom control
        /// </summary>
        public Visibility ZoomControlVisibility
        {
            get { return _zoomControlVisibility; }
            set
            {
                if (value != _zoomControlVisibility)
                {
                    _zoomControlVisibility = value;
                    RaisePropertyChanged(nameof(ZoomControlVisibility));
                }
            }
        }


        /// <summary>
        /// Current board
        /// </summary>
        public Board CurrentBoard
        {
            get { return _currentBoard; }
            set
            {
                if (value != _currentBoard)
                {
                    _currentBoard = value;
                    RaisePropertyChanged(nameof(CurrentBoard));
                }
            }
        }

        /// <summary>
        /// Error occurred flag
        /// </summary>
        public bool ErrorOccurred
        {
            get { return _errorOccurred; }
            set
            {
                if (value != _errorOccurred)
                {
                    _errorOccurred = value;
                    RaisePropertyChanged(nameof(ErrorOccurred));
                }
            }
        }

        /// <summary>
        /// Background brush to highlight an error
        /// </summary>
        public Brush ExceptionBackground
        {
            get { return ThemeManager.RedBrush; }
        }


        #endregion

        #region commands

        /// <summary>
        /// Command to save the current view settings
        /// </summary>
        public ICommand SaveSettingsCommand { get; private set; }

        /// <summary>
        /// Executed when the save settings command is called
        /// </summary>
        /// <param name="parameter">not used</param>
        private void OnSaveSettingsCommandCommand(object parameter)
        {
            OnRequestSettingsSave();
        }

        /// <summary>
        /// Checks if the save settings command can be executed
        /// </summary>
        /// <param name="parameter">not used</param>
        /// <returns></returns>
        private bool CanOnSaveSettingsCommandCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Command to reset the current view settings
        /// </summary>
        public ICommand ResetSettingsCommand { get; private set; }

        /// <summary>
        /// Executed when the reset settings command is called
        /// </summary>
        /// <param name="parameter">not used</param>
        private void OnResetSettingsCommandCommand(object parameter)
        {
            // Passing null resets the settings. Reapplying the offsets afterwards moves the
            // visible scroll position to the reset values.
            ViewSettings.Update(null);
            OnScrollChanged();
        }

        /// <summary>
        /// Checks if the reset settings command can be executed
        /// </summary>
        /// <param name="parameter">not used</param>
        /// <returns></returns>
        private bool CanOnResetSettingsCommandCommand(object parameter)
        {
            return true;
        }


        /// <summary>
        /// Command to toggle the zoom control's visibilty
        /// </summary>
        public ICommand ToggleZoomControlVisibiltyCommand { get; private set; }


        /// <summary>
        /// Executed when the toggle zoom control visibility command is called
        /// </summary>
        /// <param name="parameter">not used</param>
        private void OnToggleZoomControlVisibiltyCommandCommand(object parameter)
        {
            // When zooming is not allowed, this command only ever hides the scrollbars and
            // collapses the zoom control. It never shows them.
            if (!ImageLayoutSettingsViewModel.IsZoomingAllowed)
            {
                ViewSettings.ScrollBarVisibility = ScrollBarVisibility.Hidden;
                ZoomControlVisibility = Visibility.Collapsed;
                return;
            }

            // The current visibility decides the direction of the toggle, and the scrollbar
            // visibility is always set to follow it.
            var isVisible = ZoomControlVisibility == Visibility.Visible;
            if (!isVisible)
            {
                // if zoom control gets visible, the scrollbars are shown
                ViewSettings.ScrollBarVisibility = ScrollBarVisibility.Visible;
                ZoomControlVisibility = Visibility.Visible;
            }
            else
            {
                // if zoom control gets collapsed, the scrollbars are hidden
                ViewSettings.ScrollBarVisibility = ScrollBarVisibility.Hidden;
                ZoomControlVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Checks if the toggle zoom control visibility command can be executed
        /// </summary>
        /// <param name="parameter">not used</param>
        /// <returns></returns>
        private bool CanOnToggleZoomControlVisibiltyCommandCommand(object parameter)
        {
            return true;
        }

        #endregion
        #region events

        /// <summary>
        /// Raised when settings should be saved
        /// </summary>
        public event EventHandler RequestSettingsSave;

        /// <summary>
        /// Raises the settings save event
        /// </summary>
        private void OnRequestSettingsSave()
        {
            RequestSettingsSave?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region constructor

        /// <summary>
        /// Executed when an exception occured
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="eventArgs">Additional event arguments</param>
        private void OnExceptionOccured(object sender, ExceptionOccuredEventArgs eventArgs)
        {
            // Only exceptions from board position requests are handled here. Exceptions from any
            // other action are ignored by this view model.
            switch (eventArgs.ProcessAction)
            {
                case ProcessActions.RequestBoardPosition:
                    HandleException(eventArgs.Exception);
                    break;
            }
        }


        /// <summary>
        /// Executed when a new response to a previous message is received
        /// </summary>
        /// <param name="sender">Sender of the event (DataProtocolClient)</param>
        /// <param name="eventArgs">Additional event arguments (ResultReceived)</param>
        private void OnResponseReceived(object sender, DataExchangeEventArgs eventArgs)
        {
            var action = eventArgs.DataContainer.ProcessAction;
            // Other response types go to other listeners. This view model only reacts to board
            // position replies.
            switch (action)
            {
                case ProcessActions.RequestBoardPosition:
                    ProcessBoardPosMessage(eventArgs.DataContainer);
                    break;
            }
        }

        /// <summary>
        /// Deserializes a message from a connected server
        /// </summary>
        /// <param name="dataContainer">DataContainer that contains the message</param>
        private void ProcessBoardPosMessage(DataContainer dataContainer)
        {
            // On a server error the clips are cleared and the board image is set empty, so no clip
            // states remain drawn over an old board.
            if (dataContainer.Result.Code == ResultCode.Error)
            {
                Logger.Log(LogLevels.Trace, dataContainer.Result.Message);
                ErrorOccurred = true;
                CurrentClips.Clear();
                // An empty path makes SetBoardImage show an empty bitmap instead of looking for a
                // file.
                SetBoardImage(string.Empty);
                return;
            }

            var message = Base.Misc.Helper.Deserialize<BoardPositioningMessage>(dataContainer.Data);

            // A message that cannot be deserialized clears the clips but leaves the current image
            // in place.
            if (message == null)
            {
                Logger.Log(LogLevels.Trace, dataContainer.Data.ToString());
                ErrorOccurred = true;
                CurrentClips.Clear();
                return;
            }

            try
            {
                // The cache file is named after the board's image id, with no extension.
                // OnRequestBoardPositionMessage looks files up by that exact name.
                var path = Path.Combine(CachePath, message.Board.ImageId.ToString());
                // An image already in the cache is not written again, so each image id is decoded
                // and saved only once.
                if (!File.Exists(path))
                {
                    using (var bgStream = new MemoryStream(Convert.FromBase64String(message.BackgroundImage)))
                    {
                        // The background image arrives as a base64 PNG. Only its first frame is
                        // re-encoded and stored.
                        var decoder = new PngBitmapDecoder(bgStream, BitmapCreateOptions.PreservePixelFormat,
                            BitmapCacheOption.Default);
                        var encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(decoder.Frames.First());
                        // FileMode.Create replaces any partial file left at this path.
                        using (var fs = new FileStream(path, FileMode.Create))
                        {
                            encoder.Save(fs);
                        }
                    }
                }

                SetBoardImage(path);
            }
            catch (Exception e)
            {
                // A failure while decoding or writing is only logged. ErrorOccurred is not set
                // here and the old image stays.
                Logger.Log(LogLevels.Trace, e);
            }
        }

        /// <summary>
        /// Logs und handles an exception 
        /// </summary>
        /// <param name="exception">Exception that occured</param>
        private void HandleException(Exception exception)
        {
            Logger.Log(LogLevels.Trace, exception);
        }


        /// <summary>
        /// Returns the current dashboard control settings
        /// </summary>
        /// <returns>Current settings</returns>
        public override DashboardControlSettingsBase Save()
        {
            return new ImageLayoutControlSettings(ViewSettings.Save());
        }

        /// <summary>
        /// Sets the board image to the given path
        /// </summary>
        /// <param name="boardImagePath">Board image path</param>
        private void SetBoardImage(string boardImagePath)
        {
            try
            {
                // An empty or null path is the way to clear the view. The image is set on the UI
                // thread because BitmapImage is a dispatcher object bound to the view.
                if (string.IsNullOrEmpty(boardImagePath))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        BoardImage = new BitmapImage(); // Set an empty image
                    });
                    return;
                }

                // A missing file raises the error flag without changing the shown image.
                if (!File.Exists(boardImagePath))
                {
                    ErrorOccurred = true;
                    return;
                }

                ErrorOccurred = false;

                try
                {
                    // The last access time is refreshed so this image counts as recently used when
                    // CleanCache runs. Failing to set it is ignored on purpose.
                    File.SetLastAccessTimeUtc(boardImagePath, DateTime.UtcNow);
                }
                catch (IOException)
                {
                }

                // The cache is cleaned after the access time is updated, so the image about to be
                // loaded counts as freshly used.
                CleanCache();

                // The image is created on the UI thread so it belongs to the same dispatcher as
                // the view that binds it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(boardImagePath);
                    image.EndInit();
                    BoardImage = image;
                });
            }
            catch (Exception e)
            {
                ErrorOccurred = true;
                Logger.Log(LogLevels.Trace, e);
            }
        }

        #endregion
        #region methods inherited from LayoutObject

        /// <summary>
        /// Raised when a test is started
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Additional event arguments</param>
        public override void TestStarted(object sender, TestChangedEventArgs e)
        {
            // Notifications are suspended before the clip list is rebuilt, so the view does not
            // redraw once for every cleared or added clip.
            CurrentBoard = e.Test?.CurrentBoard;
            CurrentClips.SuspendCollectionChangeNotification();

            CurrentClips.Clear();
            // The clip list is refilled from the new test before a board image is requested.
            CurrentClips.AddRange(e.Test?.Clips);
            OnRequestBoardPositionMessage();
        }

        /// <summary>
        /// Raised when sth has changed.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Additional event arguments</param>
        public override void TestChanged(object sender, TestChangedEventArgs e)
        {
            // An empty list is filled from the changed clips and announced once. Notifications are
            // then suspended again for later updates.
            if (!CurrentClips.Any())
            {
                CurrentClips.AddRange(e?.ChangedClips);
                CurrentClips.NotifyChanges();
                CurrentClips.SuspendCollectionChangeNotification();
            }

            Guid? oldBoardImageId;
            if (CurrentBoard == null)
                oldBoardImageId = null;
            else
                oldBoardImageId = CurrentBoard.ImageId;

            Guid? newBoardImageId;
            if (e.Test?.CurrentBoard == null)
                newBoardImageId = null;
            else
                newBoardImageId = e.Test.CurrentBoard.ImageId;

            // No new request is sent while the same board image id is already loaded and shown. A
            // null image id on either side, or a missing image, forces a request.
            if (CurrentBoard != null && oldBoardImageId == newBoardImageId && BoardImage != null)
                return;

            // The board is replaced only after the comparison, because the old image id is taken
            // from CurrentBoard.
            CurrentBoard = e.Test?.CurrentBoard;
            OnRequestBoardPositionMessage();
        }


        /// <summary>
        /// Raised when a test is finished
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Additional event arguments</param>
        public override void TestFinished(object sender, TestChangedEventArgs e)
        {
            // This repeats the fill in TestChanged, but takes all clips of the test instead of
            // only the changed ones.
            if (!CurrentClips.Any())
            {
                CurrentClips.AddRange(e.Test?.Clips);
                CurrentClips.NotifyChanges();
                CurrentClips.SuspendCollectionChangeNotification();
            }

            Guid? oldBoardImageId;
            if (CurrentBoard == null)
                oldBoardImageId = null;
            else
                oldBoardImageId = CurrentBoard.ImageId;

            Guid? newBoardImageId;
            // A null test or a null board both count as having no image id. Two null ids compare
            // as equal.
            if (e.Test == null)
                newBoardImageId = null;
            else if (e.Test.CurrentBoard == null)
                newBoardImageId = null;
            else
                newBoardImageId = e.Test.CurrentBoard.ImageId;

            if (CurrentBoard != null && oldBoardImageId == newBoardImageId && BoardImage != null)
                return;

            CurrentBoard = e.Test?.CurrentBoard;
            OnRequestBoardPositionMessage();
        }

        #endregion
        #region boardPosition

        /// <summary>
        /// Inits and requests the board positions for the current test
        /// </summary>
        private void OnRequestBoardPositionMessage()
        {
            // Without a board there is no image id, so nothing is requested and the current image
            // stays.
            if (CurrentBoard == null)
                return;

            // The error flag is reset before each lookup. Each failure path sets it again.
            ErrorOccurred = false;
            try
            {
                // The cache folder is created on demand so that GetFiles and the later file write
                // find it.
                if (!Directory.Exists(CachePath))
                {
                    Directory.CreateDirectory(CachePath);
                }

                // The file name must match the image id exactly, which fits the name written in
                // ProcessBoardPosMessage.
                var imagePath = Directory.GetFiles(CachePath).FirstOrDefault(b =>
                    Path.GetFileName(b).Equals(CurrentBoard.ImageId.ToString()));
                // A cache miss sends a request to the server. The image then arrives later through
                // OnResponseReceived.
                if (string.IsNullOrEmpty(imagePath))
                {
                    // Board positioningmessage must be retrieved
                    var message = new BoardPositioningMessage(CurrentBoard.Clone() as Board, null);
                    Communication.SendBoardPositioningMessage(ProcessActions.RequestBoardPosition, message);
                }
                else
                {
                    SetBoardImage(imagePath);
                }

            }
            catch (Exception e)
            {
                ErrorOccurred = true;
                Logger.Log(LogLevels.Trace, e);
            }
        }

        /// <summary>
        /// Applies the stored scroll offsets to the scroll view.
        /// </summary>
        private void OnScrollChanged()
        {
            // Offsets can only be applied once both the settings and the viewer exist. Before that
            // this call does nothing.
            if (ViewSettings != null && ImageScrollViewer != null)
            {
                ImageScrollViewer.ScrollToHorizontalOffset(ViewSettings.HorizontalOffset);
                ImageScrollViewer.ScrollToVerticalOffset(ViewSettings.VerticalOffset);
            }
        }

        /// <summary>
        /// Executed when the scroll view is changed. Updates the stored settings.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eventArgs">Additional event args.</param>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs eventArgs)
        {
            // Every scroll change is written into the settings, so Save stores the position the
            // user last scrolled to.
            if (ViewSettings != null)
            {
                ViewSettings.HorizontalOffset = eventArgs.HorizontalOffset;
                ViewSettings.VerticalOffset = eventArgs.VerticalOffset;
            }
        }


        #endregion

        #region internal
        /// <summary>
        /// Disposes unmanaged resources
        /// </summary>
        /// <param name="disposing">True, if managed resources also should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return; // instance already disposed

            if (disposing)
            {
                // Dispose managed resources
                Communication.ResponseReceived -= OnResponseReceived;
                Communication.ExceptionOccured -= OnExceptionOccured;
                // Setting the property to null detaches the ScrollChanged handler from the viewer
                // through its setter.
                ImageScrollViewer = null;
            }

            _disposed = true;
        }
        #endregion
    }
}
