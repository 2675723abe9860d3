using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Library.FontAwesome.WPF;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// What the pieces of ClipPositioningViewModel use and none declares (written for the build): its construction,
    /// the service's answers, and fields; the obfuscated names are the backing fields of the properties in ClipPositioningViewModel.PropertiesAndCopy.cs.
    /// </summary>
    public partial class ClipPositioningViewModel
    {
        public ClipPositioningViewModel()
        {
            AvailableClips = new ExtendedObservableCollection<PositioningClipViewModel>();
            IconStyles = new ExtendedObservableCollection<FontAwesomeStyle>(Enum.GetValues(typeof(FontAwesomeStyle)).Cast<FontAwesomeStyle>());
            Icons = new ExtendedObservableCollection<ImageLayoutIcon>(Enum.GetValues(typeof(FontAwesomeIcon)).Cast<FontAwesomeIcon>()
                .Where(icon => icon != FontAwesomeIcon.None).Select(icon => new ImageLayoutIcon { Number = (int)icon }));
            SelectedIcon = Icons.FirstOrDefault();
            SetupCommands();
            Communication.ResponseReceived += Communication_ResponseReceived;
            Communication.ExceptionOccured += Communication_ExceptionOccured;
        }

        /// <summary>Shows the board's clips and asks the service for its image.</summary>
        private void ApplyContent(Board board)
        {
            ApplyClipsToAvailables();
            AlignClips();
            LoadPage(board);
        }

        private void ResetMoveMode()
        {
            isMovingModeEnabled = false;
            currentMovingCip = null;
        }

        /// <summary>The strip's height and the clips in it follow the diameter.</summary>
        private void UpdateClipGeometry()
        {
            RaisePropertyChanged(nameof(PositioningAreHeight));
            AlignClips();
        }

        /// <summary>Each clip's icon and style lists are the page's.</summary>
        private void UpdateIconStyle()
        {
            foreach (var clip in AvailableClips)
            {
                clip.Icons = Icons;
                clip.IconStyles = IconStyles;
            }
        }

        /// <summary>Puts all clips back into the strip, grouped by KSK type and ordered by LED.</summary>
        private void AutoArrangeClipsWithKSK()
        {
            var ordered = AvailableClips.OrderBy(c => c.KSKType).ThenBy(c => c.LED).ToList();
            AvailableClips.Clear();
            AvailableClips.AddRange(ordered);
            LoadClipPositioning();
        }

        private void Communication_ResponseReceived(object sender, DataExchangeEventArgs e)
        {
            switch (e.DataContainer.ProcessAction)
            {
                case ProcessActions.PIBoardDesignerLoadClipPositioning:
                    OnLoadedPageAsync(e.DataContainer);
                    break;
                case ProcessActions.MasterDataSave:
                    OnSavedPageAsync(e.DataContainer);
                    break;
            }
        }

        private void Communication_ExceptionOccured(object sender, ExceptionOccuredEventArgs e)
        {
            if (e.ProcessAction == ProcessActions.PIBoardDesignerLoadClipPositioning || e.ProcessAction == ProcessActions.MasterDataSave)
                OnCommunicationExceptionAsync(e.Exception);
        }

        // dragging a clip with the mouse
        private PositioningClipViewModel _MouseOverDragableItem;
        private bool _IsMouseDown;
        private double _OfsX, _OfsY, _TempX, _TempY;
        private double _CellWidth, _CellHeight, _DragableItemWidth, _DragableItemHeight;
        // sizes of the positioning strip and of the board image, set by SizeChanged_Handler
        private double _positioningAreaActualWidth, _positioningAreaActualHeight, _boardLayoutActualWidth, _boardLayoutActualHeight;
        // unplaced clips are shown a page at a time in the positioning strip
        private int _clipsPerPage, _currentPage;
        private int _ClipsLoadMissingthreadsCount;

        private bool _zoomIsEnabled;
        private double _zoomLevel = 1;
        private double _zoomLevelButtons = 1;
        private double _minimumDiameter;
        private bool _clipPositioningDataChanged;
        private bool _applyStyleOnQuickPositioning;
        private bool _displaySettingIsVisible;
        private ICommand _ctrlCCommand;
        private ICommand _ctrlVCommand;
    }

    /// <summary>Entities here raise no change notifications, so there is nothing to suspend while a message is read.</summary>
    internal static class EntityBase
    {
        public static void SuspendPropertyChangedNotification() { }

        public static void ResumePropertyChangedNotification() { }
    }

    /// <summary>Property names from expressions: ClassInfo.GetClassName&lt;T&gt;().GetPropertyName(s =&gt; s.Name) gives "Name".</summary>
    public static class ClassInfo
    {
        public static ClassInfo<T> GetClassName<T>() => new ClassInfo<T>();
    }

    public class ClassInfo<T>
    {
        public string GetPropertyName<TProperty>(System.Linq.Expressions.Expression<Func<T, TProperty>> property) =>
            ((System.Linq.Expressions.MemberExpression)property.Body).Member.Name;
    }
}
