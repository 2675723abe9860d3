/*
 * Shows a test's clips over a board image and keeps that image cached on disk under the board's
 * ImageId. Create, Update and Finish refresh CurrentClips and, unless the board's ImageId is
 * unchanged and an image is already loaded, store the new board and call CheckImage. CheckImage
 * either loads a cached file through SetLayoutData or asks Communication for the image. The
 * PositionBoard reply arrives in Communication_DataReceived, which writes the decoded PNG into the
 * cache and then calls SetLayoutData. Scroll offsets flow both ways between the attached
 * ScrollViewer and ViewSettings, and Dispose detaches the Communication and scroll handlers.
 */
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.Base.DataTypes;
using System.IO;
using System.Windows.Threading;
using System.Linq.Expressions;
using System.Diagnostics;
using Telerik.Windows.Controls;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ImageLayoutViewModel: LayoutViewModelBase
    {
        #region variable declaration
        #region variable
        /// <summary>
        /// Clip list shown over the board; the lifecycle methods refill it from the current test,
        /// in Create and Finish with change notifications suspended first.
        /// </summary>
        private ExtendedObservableCollection<ClipStatusViewModel> _CurrentClips;
        private ImageLayoutSettingsViewModel _viewSettings;
        /// <summary>
        /// Image bound by the view; SetLayoutData replaces it on the application dispatcher, and an
        /// empty BitmapImage stands for no board.
        /// </summary>
        private BitmapImage _boardImage;
        /// <summary>
        /// Attached ScrollViewer whose ScrollChanged event this view model handles while it is
        /// attached.
        /// </summary>
        private ScrollViewer _imageScrollViewer;
        /// <summary>
        /// Zoom control visibility, switched by the toggle command together with the scroll bar
        /// visibility in ViewSettings.
        /// </summary>
        private Visibility _zoomControlVisibilty;
        #endregion
        #region command
        /// <summary>
        /// Command backing fields are hidden from debugger variable windows; the public properties
        /// expose them with private setters.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand _saveSettingsCommand;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand _resetSettingsCommand;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand _ToggleZoomControlVisibiltyCommand;
        #endregion
        #endregion
        #region properties
        public ExtendedObservableCollection<ClipStatusViewModel> CurrentClips
        {
            get
            {
                return _CurrentClips;
            }
            set
            {
                if (value != _CurrentClips)
                {
                    _CurrentClips = value;
                    RaisePropertyChanged(nameof(CurrentClips));
                }
            }
        }
        public ImageLayoutSettingsViewModel ViewSettings
        {
            get
            {
                return _viewSettings;
            }
            set
            {
                if (value != _viewSettings)
                {
                    _viewSettings = value;
                    RaisePropertyChanged(nameof(ViewSettings));
                }
            }
        }
        public BitmapImage BoardImage
        {
            get
            {
                return _boardImage;
            }
            set
            {
                if (value != _boardImage)
                {
                    _boardImage = value;
                    RaisePropertyChanged(nameof(BoardImage));
                }
            }
        }
        public ScrollViewer ImageScrollViewer
        {
            get
            {
                return _imageScrollViewer;
            }
            set
            {
                // The handler moves from the old viewer to the new one, so only the attached
                // viewer reports scrolling. ApplySettings then scrolls a newly attached viewer to
                // the stored offsets. Setting null only detaches the handler.
                if (value == _imageScrollViewer)
                    return;
                if (_imageScrollViewer != null)
                    ImageScrollViewer.ScrollChanged -= ImageScroll_ScrollChanged;
                if (value != null)
                    value.ScrollChanged += ImageScroll_ScrollChanged;
                _imageScrollViewer = value;

                RaisePropertyChanged(nameof(ImageScrollViewer));
                ApplySettings();
            }
        }
        public Visibility ZoomControlVisibility
        {
            get
            {
                return _zoomControlVisibilty;
            }
            set
            {
                if (value != _zoomControlVisibilty)
                {
                    _zoomControlVisibilty = value;
                    RaisePropertyChanged(nameof(ZoomControlVisibility));
                }
            }
        }
        public ICommand SaveSettingsCommand
        {
            get
            {
                return _saveSettingsCommand;
            }
            private set
            {
                _saveSettingsCommand = value;
            }
        }
        private void OnSaveSettings(object obj)
        {
            // Builds the settings snapshot through SaveSettings and raises it with
            // OnRequestSettingsSave; with no ViewSettings the event args carry null.
            OnRequestSettingsSave(new LayoutSettingsEventArgs(SaveSettings()));
        }
        private bool CanSaveSettings(object arg)
        {
            return true;
        }



        public ICommand ResetSettingsCommand
        {
            get
            {
                return _resetSettingsCommand;
            }
            private set
            {
                _resetSettingsCommand = value;
            }
        }
        private void OnResetSettings(object obj)
        {
            // Update is called with null settings, then ApplySettings pushes the resulting offsets
            // to the attached viewer so the view matches them.
            ViewSettings.Update(null);
            ApplySettings();
        }
        private bool CanResetSettings(object arg)
        {
            return true;
        }
        public ICommand ToggleZoomControlVisibiltyCommand
        {
            get
            {
                return _ToggleZoomControlVisibiltyCommand;
            }
            private set
            {
                _ToggleZoomControlVisibiltyCommand = value;
            }
        }
        private void OnToggleZoomControlVisibilty(object obj)
        {
            // Only when zooming is allowed and the zoom control is not yet visible are the scroll
            // bars and zoom control shown. Every other case, including zooming not allowed, hides
            // the scroll bars and collapses the zoom control, so toggling off and a disallowed
            // zoom end in the same state.
            if (ImageLayoutSettingsViewModel.IsZoomingAllowed)
            {
                if (ZoomControlVisibility != Visibility.Visible)
                {
                    ViewSettings.ScrollBarVisibility = ScrollBarVisibility.Visible;
                    ZoomControlVisibility = Visibility.Visible;
                    return;
                }
                ViewSettings.ScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                ViewSettings.ScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            ZoomControlVisibility = Visibility.Collapsed;
        }
        private bool CanToggleZoomControlVisibilty(object arg)
        {
            return true;
        }
        #endregion
        #region methods
        #region event handler
        private void OnErrorOccured(object sender, ExceptionOccuredEventArgs e)
        {
            // Only PositionBoard failures are logged; exceptions for any other action fall through
            // the switch and are ignored here.
            switch (e.ProcessAction)
            {
                case ProcessActions.PositionBoard:
                    LogException(e.Exception);
                    break;
            }
        }
        private void Communication_DataReceived(object sender, DataExchangeEventArgs e)
        {
            // Only PositionBoard replies are processed; responses for any other action are ignored
            // here.
            switch (e.DataContainer.ProcessAction)
            {
                case ProcessActions.PositionBoard:
                    ProcessReceivedColBoardImageMessage(e.DataContainer);
                    break;
            }
        }
        #endregion

        private void ProcessReceivedColBoardImageMessage(DataContainer dataContainer)
        {
            // An error result clears the clips and, through SetLayoutData with an empty path,
            // replaces the board image with a blank one.
            if (dataContainer.Result.Code == ResultCode.Error)
            {
                Logger.Log(LogLevels.Error, dataContainer.Result.Message, LogDestination);
                ErrorOccurred = true;
                CurrentClips.Clear();
                SetLayoutData(string.Empty);
                return;
            }

            BoardPositioningMessage b = (BoardPositioningMessage)Helper.Deserialize<BoardPositioningMessage>(dataContainer.Data);

            // A message that fails to deserialize logs the raw data and clears the clips, but
            // leaves the current board image in place.
            if (b is null)
            {
                Logger.Log(LogLevels.Error, dataContainer.Data.ToString(), LogDestination);
                ErrorOccurred = true;
                CurrentClips.Clear();
                return;
            }

            try
            {
                // The cache file name is the ImageId text with no extension, the same name
                // CheckImage searches for; an existing file is reused, not rewritten.
                string path = Path.Combine(CachePath, b.Board.ImageId.ToString());
                if (!File.Exists(path))
                {
                    using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(b.BackgroundImage)))
                    {
                        // The base64 payload is decoded as PNG and only its first frame is
                        // re-encoded into the cache file; a payload that is not valid base64 or
                        // PNG throws and is only logged by the catch below.
                        PngBitmapDecoder decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(decoder.Frames.First());

                        using (FileStream fileStream = new FileStream(path, FileMode.Create))
                        {
                            encoder.Save(fileStream);
                        }
                    }
                }

                SetLayoutData(path);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination);
            }
        }
        private void LogException(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination);
        }

        /// <summary>
        /// Reloads the clips from the test with notifications suspended, then skips the image work
        /// when the board's ImageId matches and an image is loaded, so no needless cache lookup or
        /// request is made.
        /// </summary>
        public override void Create(CliptestViewModel currentTest)
        {
            base.Create(currentTest);
            CurrentClips.SuspendCollectionChangeNotification();
            CurrentClips.Clear();
            CurrentClips.AddRange(currentTest?.Clips);

            if (CurrentBoard != null && CurrentBoard?.ImageId == currentTest?.CurrentBoard?.ImageId && BoardImage != null)
                return;

            CurrentBoard = currentTest?.CurrentBoard;
            CheckImage();
        }
        public override LayoutSettingsBase SaveSettings()
        {
            return ViewSettings?.Save();
        }
        public override void Update(IEnumerable<ClipStatusViewModel> clips, CliptestViewModel currentTest)
        {
            base.Update(clips, currentTest);

            // Clips are refilled only while the list is empty; NotifyChanges publishes the
            // additions and notifications are then suspended again.
            if (!CurrentClips.Any())
            {
                CurrentClips.AddRange(currentTest?.Clips);
                CurrentClips.NotifyChanges();
                CurrentClips.SuspendCollectionChangeNotification();
            }

            if (CurrentBoard != null && CurrentBoard?.ImageId == currentTest?.CurrentBoard?.ImageId && BoardImage != null)
                return;

            CurrentBoard = currentTest?.CurrentBoard;
            CheckImage();
        }
        public override void Finish(CliptestViewModel currentTest)
        {
            base.Finish(currentTest);

            // Clips are reloaded only when the list is empty; a filled list is kept as it is.
            if (CurrentClips is null ||
                !CurrentClips.Any())
            {
                CurrentClips.SuspendCollectionChangeNotification();
                CurrentClips.Clear();
                CurrentClips.AddRange(currentTest?.Clips);
            }

            if (CurrentBoard != null && CurrentBoard?.ImageId == currentTest?.CurrentBoard?.ImageId && BoardImage != null)
                return;

            CurrentBoard = currentTest?.CurrentBoard;
            CheckImage();
        }
        private void CheckImage()
        {
            // Without a board there is nothing to show. The error flag is cleared before each
            // lookup so an earlier failure does not stick.
            if (CurrentBoard == null)
                return;

            ErrorOccurred = false;

            try
            {
                if (!Directory.Exists(CachePath))
                    Directory.CreateDirectory(CachePath);

                // Matching is exact on the file name: an ImageId whose text is 42 matches a cached
                // file named 42 but not 42.png.
                string path = Directory.GetFiles(CachePath).FirstOrDefault(f => Path.GetFileName(f).Equals(CurrentBoard.ImageId.ToString()));

                if (string.IsNullOrEmpty(path))
                {
                    // On a cache miss the request carries a clone of the board and no image; the
                    // image comes back in a PositionBoard reply handled by
                    // Communication_DataReceived.
                    BoardPositioningMessage b = new BoardPositioningMessage(CurrentBoard.Clone() as Board, null);

                    Communication.SendBoardPositioningMessage(ProcessActions.PositionBoard, b);
                }
                else
                    SetLayoutData(path);
            }
            catch (Exception ex)
            {
                ErrorOccurred = true;
                Logger.Log(LogLevels.Error, ex, LogDestination);
            }
        }


        private void SetLayoutData(string path)
        {
            try
            {
                // An empty path means there is no image, so the view gets a blank BitmapImage. A
                // path to a missing file sets ErrorOccurred and keeps the current image.
                if (string.IsNullOrEmpty(path))
                {
                    Application.Current.Dispatcher.Invoke(() => {
                        BoardImage = new BitmapImage();
                    });
                    return;
                }
                else
                {
                    if (!File.Exists(path))
                    {
                        ErrorOccurred = true;
                        return;
                    }
                }
                ErrorOccurred = false;
                try
                {
                    // The file's last access time is refreshed before CleanCache runs; an
                    // IOException here is ignored so a failed timestamp update does not stop the
                    // image from loading.
                    File.SetLastAccessTimeUtc(path, DateTime.UtcNow);
                }
                catch (IOException)
                { ;}
                CleanCache();

                // BitmapImage is a WPF dispatcher object, so it is created and assigned on the
                // application dispatcher, where the bound view can use it.
                Application.Current.Dispatcher.Invoke(() => {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(path);
                    image.EndInit();
                    BoardImage = image;
                });
            }
            catch (Exception ex)
            {
                ErrorOccurred = true;
                Logger.Log(LogLevels.Error, ex, LogDestination);
            }
        }
        private void ApplySettings()
        {
            // Both the settings and a viewer are needed; this runs when a viewer is attached and
            // after a reset.
            if (ViewSettings is not null &&
                ImageScrollViewer is not null)
            {
                ImageScrollViewer.ScrollToHorizontalOffset(ViewSettings.HorizontalOffset);
                ImageScrollViewer.ScrollToVerticalOffset(ViewSettings.VerticalOffset);
            }
        }
        #region eventhandler
        private void ImageScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Every scroll writes the viewer's offsets back into ViewSettings, so ApplySettings
            // can restore them when a viewer is attached again.
            if (ViewSettings is not null)
            {
                ViewSettings.VerticalOffset = e.VerticalOffset;
                ViewSettings.HorizontalOffset = e.HorizontalOffset;
            }
        }
        #endregion
        /// <summary>
        /// Detaches the Communication handlers and, by setting ImageScrollViewer to null, the
        /// ScrollChanged handler through the property setter. _disposed is set on every call, so
        /// later calls with disposing true do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                Communication.ResponseReceived -= Communication_DataReceived;
                Communication.ExceptionOccured -= OnErrorOccured;
                ImageScrollViewer = null;
            }

            _disposed = true;
        }
        #endregion
    }
}
