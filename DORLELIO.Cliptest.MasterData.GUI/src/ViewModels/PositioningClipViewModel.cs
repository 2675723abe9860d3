using System;
using System.Windows;
using System.Xml.Serialization;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Library.WPF.Localization;
using System.Windows.Input;
using DORLELIO.Library.FontAwesome.WPF;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels;

/// <summary>
/// PoI-Viewmodel
/// </summary>
public partial class PositioningClipViewModel : ViewModelBase
{
    private Guid _id;
    private int _led;
    private string _description;
    private SortableString _clipGroupName;
    private string _address;
    private string _kskType;
    private double _left;
    private double _top;
    private bool _leftIsAbsolute;
    private bool _topIsAbsolute;
    private bool _isSelected;
    private bool _isVisible;
    private Action _afterResetCallback;
    private ImageLayoutContentType _imageLayoutContentType;
    private int? _iconNumber;
    private FontAwesomeStyle? _iconStyle;

    /// <summary>
    /// LED-specific Id
    /// </summary>
    public Guid Id
    {
        get => _id;
        set
        {
            // Change events are raised only on an actual change, so bindings are not refreshed
            // when the same value is assigned again.
            if (value != _id)
            {
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }
    }

    /// <summary>
    /// LED
    /// </summary>
    public int LED
    {
        get => _led;
        set
        {
            if (value != _led)
            {
                _led = value;
                RaisePropertyChanged(nameof(LED));
                RaisePropertyChanged(nameof(ImageLayoutContent));
            }
        }
    }

    /// <summary>
    /// Description
    /// </summary>
    public string Description
    {
        get => _description;
        set
        {
            // String comparison is by value, so assigning an equal string from another source
            // raises nothing; null and an empty string count as different.
            if (value != _description)
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
                RaisePropertyChanged(nameof(ImageLayoutContent));
            }
        }
    }

    /// <summary>
    /// Clip Index
    /// </summary>
    public SortableString ClipGroupName
    {
        get => _clipGroupName;
        set
        {
            // Uses SortableString's own inequality; without an overload this compares references,
            // so an equal but different instance still raises a change.
            if (value != _clipGroupName)
            {
                _clipGroupName = value;
                RaisePropertyChanged(nameof(ClipGroupName));
                RaisePropertyChanged(nameof(ImageLayoutContent));
            }
        }
    }

    /// <summary>
    /// Address
    /// </summary>
    public string Address
    {
        get => _address;
        set
        {
            if (value != _address)
            {
                _address = value;
                RaisePropertyChanged(nameof(Address));
            }
        }
    }

    /// <summary>
    /// KSKType
    /// </summary>
    public string KSKType
    {
        get => _kskType;
        set
        {
            if (value != _kskType)
            {
                _kskType = value;
                RaisePropertyChanged(nameof(KSKType));
            }
        }
    }

    /// <summary>
    /// Left Position
    /// </summary>
    public double Left
    {
        get => _left;
        set
        {
            // Exact double comparison: a value that differs only by rounding still counts as a
            // change, and NaN never equals itself, so assigning NaN raises an event every time.
            if (value != _left)
            {
                _left = value;
                RaisePropertyChanged(nameof(Left));
            }
        }
    }

    /// <summary>
    /// Is LeftPosition absolute?
    /// </summary>
    public bool LeftIsAbsolute
    {
        get => _leftIsAbsolute;
        set
        {
            if (value != _leftIsAbsolute)
            {
                _leftIsAbsolute = value;
                RaisePropertyChanged(nameof(LeftIsAbsolute));
            }
        }
    }

    /// <summary>
    /// Top Position
    /// </summary>
    public double Top
    {
        get => _top;
        set
        {
            // Same exact comparison as Left; -1 is also the value written by the position reset.
            if (value != _top)
            {
                _top = value;
                RaisePropertyChanged(nameof(Top));
            }
        }
    }

    /// <summary>
    /// Is TopPosition absolute?
    /// </summary>
    public bool TopIsAbsolute
    {
        get => _topIsAbsolute;
        set
        {
            if (value != _topIsAbsolute)
            {
                _topIsAbsolute = value;
                RaisePropertyChanged(nameof(TopIsAbsolute));
            }
        }
    }

    /// <summary>
    /// Is this PpoI selected?
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (value != _isSelected)
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }

    /// <summary>
    /// Is this PpoI visible?
    /// </summary>
    public bool IsVisible
    {
        get => _isVisible;
        set
        {
            if (value != _isVisible)
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }

    /// <summary>
    /// ImageLayoutContentType
    /// </summary>
    public ImageLayoutContentType ImageLayoutContentType
    {
        get => _imageLayoutContentType;
        set
        {
            if (value != _imageLayoutContentType)
            {
                _imageLayoutContentType = value;
                RaisePropertyChanged(nameof(ImageLayoutContentType));
                // ImageLayoutContent has no backing field, so bindings only re-read it when a
                // change event is raised for it; the content type and each value it can select
                // raise it.
                RaisePropertyChanged(nameof(ImageLayoutContent));
            }
        }
    }

    /// <summary>
    /// ImageLayoutContent – je nach ImageLayoutContentType wird der Inhalt aus einem der individuellen Felder gewählt.
    /// </summary>
    public string ImageLayoutContent
    {
        get
        {
            // Any value not listed here, including new enum members, falls through to an empty
            // label, the same as Empty.
            return ImageLayoutContentType switch
            {
                ImageLayoutContentType.Empty => string.Empty,
                ImageLayoutContentType.LEDNumber => $"{LED}",
                ImageLayoutContentType.ClipName => Description,
                ImageLayoutContentType.ClipIndex => (string)ClipGroupName,
                _ => string.Empty,
            };
        }        
    }

    /// <summary>
    /// IconNumber
    /// </summary>
    public int? IconNumber
    {
        get => _iconNumber;
        set
        {
            // Nullable comparison: null equals null and never equals a number, so clearing an icon
            // from 0xF111 to null still raises a change.
            if (value == _iconNumber)
                return;

            _iconNumber = value;
            RaisePropertyChanged(nameof(IconNumber));
        }
    }

    /// <summary>
    /// IconStyle
    /// </summary>
    public FontAwesomeStyle? IconStyle
    {
        get => _iconStyle;
        set
        {
            if (value == _iconStyle)
                return;

            _iconStyle = value;
            RaisePropertyChanged(nameof(IconStyle));
        }
    }

    ExtendedObservableCollection<FontAwesomeStyle> _iconStyles;

    /// <summary>
    /// IconStyles
    /// </summary>
    public ExtendedObservableCollection<FontAwesomeStyle> IconStyles
    {
        get => _iconStyles;
        set
        {
            // Reference comparison only; assigning the same collection raises nothing, and changes
            // to its items are reported by the collection itself, not by this property.
            if (value == _iconStyles)
                return;

            _iconStyles = value;
            RaisePropertyChanged(nameof(IconStyles));
        }
    }

    ExtendedObservableCollection<ImageLayoutIcon> _icons;

    /// <summary>
    /// Das ist eine Teilmenge von ImageLayoutLogik.AvailableIcons und dient ausschließlich zur Anzeige in der Combobox.
    /// </summary>
    public ExtendedObservableCollection<ImageLayoutIcon> Icons
    {
        get => _icons;
        set
        {
            // Same rule as IconStyles: only a new collection instance raises a change for the
            // combobox binding.
            if (value == _icons)
                return;

            _icons = value;
            RaisePropertyChanged(nameof(Icons));
        }
    }

    /// <summary>
    /// Ein Command um die Position für die Anzeige im UI auf "nicht in Benutzung zu setzen - Top.
    /// </summary>
    public ICommand ResetPositionCommand { get; private set; }
    /// <summary>
    /// The command parameter is ignored; the reset always acts on this item only.
    /// </summary>
    private void OnResetPositionCommandExecuted(object parameter)
    {
        SetResetValueForPosition();
    }

    /// <summary>
    /// Ein Command um die Style des Icons zurückzsetzen.
    /// </summary>
    public ICommand ResetStyleCommand { get; private set; }    

    /// <summary>
    /// Resets both the icon number and the style, not only the style.
    /// </summary>
    private void OnResetStyleCommandExecuted(object parameter)
    {
        SetResetValueForIconStyle();
    }

    /// <summary>
    /// Ein Command um die Item wieder zurückzusetzen.
    /// </summary>
    public ICommand FullResetCommand { get; private set; }

    private void OnFullResetCommandExecuted(object parameter)
    {
        // The icon is reset before the position, so the after-reset callback in
        // SetResetValueForPosition already sees the default icon values.
        SetResetValueForIconStyle();
        SetResetValueForPosition();
    }

    void SetResetValueForPosition()
    {
        // Only Top is set to -1 as the "not in use" marker; Left and both IsAbsolute flags keep
        // their values. If Top is already -1 the setter raises nothing, but the callback below
        // still runs.
        Top = -1;
        // The callback may be null, in which case the reset only changes Top.
        _afterResetCallback?.Invoke();
    }    

    void SetResetValueForIconStyle()
    {
        // Each setter raises its own change event and only when the value differs, so a full reset
        // on an item already at these defaults notifies nothing.
        IconNumber = 0xF111;
        IconStyle = FontAwesomeStyle.Solid;
    }
}
