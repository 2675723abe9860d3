/*
 * Presents one matrix column cell for a clip: a bound command toggles the clip's area type between
 * None and Excluded, and the background brush mirrors the current type. The Clip setter and the
 * command both end in UpdateUI, which maps the area type to a brush. A change made to
 * Clip.AreaType elsewhere does not repaint Background, because nothing here listens to the clip's
 * notifications.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.Windows.Input;
using System.Windows.Media;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class MatrixColumnViewModel : ViewModelBase
    {
        private MatrixClipViewModel _Clip;
        public MatrixClipViewModel Clip
        {
            get
            {
                return _Clip;
            }
            set
            {
                if (value != _Clip)
                {
                    _Clip = value;
                    RaisePropertyChanged(nameof(Clip));
                }
                // Runs even when the same clip is assigned again, so re-setting Clip repaints from
                // its current area type; a null clip keeps the previous background.
                if (null != Clip)
                {
                    UpdateUI();
                }
            }
        }

        private Brush _Background;
        public Brush Background
        {
            get
            {
                return _Background;
            }
            set
            {
                if (value != _Background)
                {
                    _Background = value;
                    RaisePropertyChanged(nameof(Background));
                }
            }
        }

        private ICommand _ExcludeAreaCommand;
        public ICommand ExcludeAreaCommand
        {
            get
            {
                return _ExcludeAreaCommand;
            }
            private set
            {
                _ExcludeAreaCommand = value;
            }
        }

        /// <summary>
        /// AllExcluded matches neither case and stays unchanged, and CanExcludeArea disables the
        /// command for it. Clip must be set first, or reading Clip.AreaType throws a
        /// NullReferenceException.
        /// </summary>
        private void ExcludeArea(object prm)
        {
            switch (Clip.AreaType)
            {
                case MatrixLayoutAreaTypes.None:
                    Clip.AreaType = MatrixLayoutAreaTypes.Excluded;
                    break;
                case MatrixLayoutAreaTypes.Excluded:
                    Clip.AreaType = MatrixLayoutAreaTypes.None;
                    break;
            }
            UpdateUI();
        }

        private bool CanExcludeArea(object prm)
        {
            return MatrixLayoutAreaTypes.AllExcluded != Clip.AreaType;
        }

        public MatrixColumnViewModel()
        {
            ExcludeAreaCommand = new RelayCommand(ExcludeArea, CanExcludeArea);
        }

        /// <summary>
        /// columnKey is not stored. The chained constructor creates the command before Clip is
        /// assigned.
        /// </summary>
        public MatrixColumnViewModel(Base.DataTypes.SortableString columnKey, MatrixClipViewModel clip) : this()
        {
            Clip = clip;
        }

        /// <summary>
        /// For example, an Excluded clip gets a new grey brush (160, 160, 160) on each call. Any
        /// area type outside the three cases keeps the previous Background.
        /// </summary>
        private void UpdateUI()
        {
            switch (Clip.AreaType)
            {
                case MatrixLayoutAreaTypes.None:
                    Background = Brushes.Transparent;
                    break;
                case MatrixLayoutAreaTypes.Excluded:
                    Background = new SolidColorBrush(Color.FromRgb(160, 160, 160));
                    break;
                case MatrixLayoutAreaTypes.AllExcluded:
                    Background = ThemeManager.EmeraldBrush;
                    break;
            }
        }
    }
}
