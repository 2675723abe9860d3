using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Library.FontAwesome.WPF;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels;

/// <summary>Construction from a board's clip and the members the positioning page reads (written for the build).</summary>
public partial class PositioningClipViewModel
{
    public PositioningClipViewModel(Clip clip, ImageLayoutContentType contentType, ExtendedObservableCollection<ImageLayoutIcon> icons,
        ExtendedObservableCollection<FontAwesomeStyle> iconStyles, Action afterResetCallback)
    {
        Id = clip.Id;
        LED = clip.LED;
        Description = clip.Description;
        ClipGroupName = clip.ClipGroupName;
        Address = clip.Address;
        KSKType = clip.KSKType?.Name;
        Left = clip.Left;
        Top = clip.Top;
        IconNumber = clip.IconNumber;
        IconStyle = clip.IconStyle;
        ImageLayoutContentType = contentType;
        Icons = icons;
        IconStyles = iconStyles;
        _afterResetCallback = afterResetCallback;
        ResetPositionCommand = new RelayCommand(OnResetPositionCommandExecuted);
        ResetStyleCommand = new RelayCommand(OnResetStyleCommandExecuted);
        FullResetCommand = new RelayCommand(OnFullResetCommandExecuted);
    }

    /// <summary>The name a clip has in the copied clip list (CtrlC writes the LED first, PasteClips matches it here).</summary>
    public string ClipName => $"{LED}";

    /// <summary>Set by the view while the mouse is over the clip; QuickPositioning takes the hovered clip.</summary>
    public bool IsMouseOver { get; set; }

    public int ZIndex { get; set; }
}
