/*
 * Holds the state of a WPF page for placing clips on a board image, and exposes it as bindable
 * properties that raise change notifications only when a value really changes. Selecting a board
 * drives the main flow. A null board resets the caption text. Any other board first resets move
 * mode, then, if it has an image, passes a clone of itself to ApplyContent. Changing the diameter
 * re-notifies FontSize and updates clip geometry. FontSize keeps FontSizeUi at one hundredth of
 * its value, and setting the layout content type applies it straight away.
 */
#region NameSpaces

using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Library.FontAwesome.WPF;
using Telerik.Windows.Controls;
using DORLELIO.Cliptest.DataAccess;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;

#endregion

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public partial class ClipPositioningViewModel : PageViewModelBase
    {
        private const double PermittedMovebonus = 50.0d;

        #region Fields

        /// <summary>
        /// Flag for whether content has been set; the shown setters never read or write it.
        /// </summary>
        private bool contentSet;
        private double diameterX;
        private double diameterY;
        private double originalDiameter;
        private double originalFontSize;
        private PositioningClipViewModel currentMovingCip;
        private int gridOffsetI;
        private int gridOffsetJ;
        private double gridUnitOffsetX;
        private double gridUnitOffsetY;
        private double cellWidth;
        private double cellHeight;
        private Board selectedBoard;
        private ExtendedObservableCollection<PositioningClipViewModel> availableClips;
        private BitmapImage boardImage;
        private MasterDataViewModel currentMasterData;
        private double diameter;
        /// <summary>
        /// Stores the font size in its raw scale; FontSizeUi holds the same value divided by 100.
        /// </summary>
        private double fontSize;
        private double fontSizeUi;
        private double opacity;

        private ImageLayoutContentType imageLayoutContentType;
        private Color background;
        private Color foreground;
        private Guid imageId;
        private bool zoomControlIsVisible;

        /// <summary>
        /// Backing fields for scroll-bar visibility and image stretch; no property in this part of
        /// the class exposes them.
        /// </summary>
        private ScrollBarVisibility _verticalScrollVisibility;
        private Stretch _stretch;

        private bool tryToCalculateTranslation;

        private double originalCellWidth;
        private double originalCellHeight;
        private bool isMovingModeEnabled = false;

        private ExtendedObservableCollection<FontAwesomeStyle> _availableIcons;
        private FontAwesomeStyle _selectedIcon;
        private ExtendedObservableCollection<ImageLayoutIcon> _availableIconsImageLayout;
        private ImageLayoutIcon _selectedIconImageLayout;
        private bool _hideLayouts;
        private bool _hideIcons;

        /// <summary>
        /// Lazily held command instances; no property in this part of the class creates them.
        /// </summary>
        private ICommand removeClipCommand;
        private ICommand addClipCommand;
        private ICommand moveLeftCommand;
        private ICommand moveRightCommand;
        private ICommand moveUpCommand;
        private ICommand moveDownCommand;
        private ICommand fontSizeIncreaseCommand;
        private ICommand fontSizeDecreaseCommand;
        private ICommand diameterIncreaseCommand;
        private ICommand diameterDecreaseCommand;
        private ICommand saveBoardImageLayoutCommand;

        #endregion

        #region Properties

        public Board SelectedBoard
        {
            get => this.selectedBoard;
            set
            {
                // Compares by reference, so a different Board instance with identical contents
                // still counts as a new selection and reloads the content.
                if (ReferenceEquals(value, this.selectedBoard))
                {
                    return;
                }

                this.selectedBoard = value;
                // The notification is raised before any early return, so bindings see the new
                // board even when no content gets applied.
                this.RaisePropertyChanged(nameof(this.SelectedBoard));

                // Board is a reference type, so default here means null, as when the selection is
                // cleared; only the caption is reset and move mode is left as it was.
                if (this.SelectedBoard == default)
                {
                    this.ResetCaptionText();
                    return;
                }

                // Move mode is reset before the image check, so even a board without an image ends
                // any move in progress.
                this.ResetMoveMode();

                // A board whose ImageId is Guid.Empty stops here, and this setter does not clear
                // content loaded for an earlier board.
                if (this.SelectedBoard.ImageId == Guid.Empty)
                {
                    return;
                }

                // ApplyContent receives the clone rather than the instance held in SelectedBoard;
                // if Clone returns something that is not a Board, the as-cast passes null.
                this.ApplyContent(this.SelectedBoard.Clone() as Board);
            }
        }

        public ExtendedObservableCollection<PositioningClipViewModel> AvailableClips
        {
            get => this.availableClips;
            set
            {
                if (ReferenceEquals(value, this.availableClips))
                {
                    return;
                }

                this.availableClips = value;
                this.RaisePropertyChanged(nameof(this.AvailableClips));
            }
        }

        public BitmapImage BoardImage
        {
            get => this.boardImage;
            set
            {
                if (ReferenceEquals(value, this.boardImage))
                {
                    return;
                }

                this.boardImage = value;
                this.RaisePropertyChanged(nameof(this.BoardImage));
            }
        }

        public MasterDataViewModel CurrentMasterData
        {
            get => this.currentMasterData;
            set
            {
                // Uses the == operator, so the new value is only treated as unchanged when that
                // operator reports equality.
                if (value == this.currentMasterData)
                {
                    return;
                }

                this.currentMasterData = value;
                this.RaisePropertyChanged(nameof(this.CurrentMasterData));
            }
        }

        public double Diameter
        {
            get => this.diameter;
            set
            {
                // Exact double comparison, so any difference, however small, counts as a change
                // and triggers the geometry update.
                if (value == this.diameter)
                {
                    return;
                }

                this.diameter = value;

                this.RaisePropertyChanged(nameof(this.Diameter));
                // FontSize is notified as well, although its value is not changed here, so
                // bindings on FontSize re-read it whenever the diameter changes.
                this.RaisePropertyChanged(nameof(this.FontSize));

                // Runs only after a real change and after both notifications have been raised.
                this.UpdateClipGeometry();
            }
        }

        public double FontSize
        {
            get => this.fontSize;
            set
            {
                if (value == this.fontSize)
                {
                    return;
                }

                this.fontSize = value;
                // Derives the UI size, for example 1200 becomes 12.0. Because it goes through the
                // FontSizeUi setter, the FontSizeUi notification fires before the FontSize one.
                this.FontSizeUi = value / 100.00;
                this.RaisePropertyChanged(nameof(this.FontSize));
            }
        }


        public double FontSizeUi
        {
            get => this.fontSizeUi;
            set
            {
                if (value == this.fontSizeUi)
                {
                    return;
                }

                this.fontSizeUi = value;
                this.RaisePropertyChanged(nameof(this.FontSizeUi));
            }
        }

        public double Opacity
        {
            get => this.opacity;
            set
            {
                if (value == this.opacity)
                {
                    return;
                }

                this.opacity = value;
                this.RaisePropertyChanged(nameof(this.Opacity));
            }
        }

        public ImageLayoutContentType ImageLayoutContentType
        {
            get => this.imageLayoutContentType;
            set
            {
                if (value == this.imageLayoutContentType)
                {
                    return;
                }

                this.imageLayoutContentType = value;
                this.RaisePropertyChanged(nameof(this.ImageLayoutContentType));
                // The layout content type is applied only after a real change, so assigning the
                // current value again does not reapply it.
                this.ApplyImageLayoutContentType(value);
            }
        }

        public Color Background
        {
            get => this.background;
            set
            {
                // Color equality compares the channel values, so the same colour built twice is
                // not treated as a change.
                if (value == this.background)
                {
                    return;
                }

                this.background = value;
                this.RaisePropertyChanged(nameof(this.Background));
            }
        }

        public Color Foreground
        {
            get => this.foreground;
            set
            {
                if (value == this.foreground)
                {
                    return;
                }

                this.foreground = value;
                this.RaisePropertyChanged(nameof(this.Foreground));
            }
        }

        public Guid ImageId
        {
            get => this.imageId;
            set
            {
                // Guid comparison is by value, so reassigning an equal id raises no notification.
                if (value == this.imageId)
                {
                    return;
                }

                this.imageId = value;
                this.RaisePropertyChanged(nameof(this.ImageId));
            }
        }

        public bool ZoomControlIsVisible
        {
            get => this.zoomControlIsVisible;
            set
            {
                // Notifies only on a real toggle of the zoom control's visibility.
                if (value == this.zoomControlIsVisible)
                {
                    return;
                }

                this.zoomControlIsVisible = value;
                this.RaisePropertyChanged(nameof(this.ZoomControlIsVisible));
            }
        }
        #endregion
    }
}
