/*
 * Holds the zoom, scroll offset, stretch and scrollbar state for a displayed image, and raises a
 * change notification whenever a value actually changes so that bound views refresh. Update copies
 * a settings object, or the defaults when given null, into these properties. Save builds a new
 * settings object from them, tagged with the id remembered from the last non-null Update. The
 * ZoomIsEnabled setter drives ImageStretch and resets zoom and offsets when zoom is turned off.
 * IsZoomingAllowed is static, so all instances share one value.
 */
#nullable enable
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

/// <summary>
/// Represents viewmodel for Image layout settings.
/// </summary>
public class ImageLayoutSettingsViewModel : ViewModelBase
{
    /// <summary>
    /// Assigned only by Update with non-null settings, so a null Update keeps the previous id, and
    /// Save before any such update returns Guid.Empty.
    /// </summary>
    private Guid _currentId;
    private ScrollBarVisibility _scrollBarVisibility = ScrollBarVisibility.Hidden;
    private bool _zoomIsEnabled;
    private double _zoomLevel;
    private double _verticalOffset;
    private double _horizontalOffset;
    /// <summary>
    /// Starts as Uniform, which matches the stretch the ZoomIsEnabled setter applies when zoom is
    /// off.
    /// </summary>
    private Stretch _imageStretch = Stretch.Uniform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static bool _isZoomingAllowed = false;


    /// <summary>
    /// Gets/Sets scrollbars visibility.
    /// </summary>
    public ScrollBarVisibility ScrollBarVisibility
    {
        get => _scrollBarVisibility;
        set
        {
            if (value == _scrollBarVisibility) return;
            _scrollBarVisibility = value;
            RaisePropertyChanged(nameof(ScrollBarVisibility));
        }
    }

    /// <summary>
    /// Gets/Sets whether image zoom is enabled.
    /// </summary>
    public bool ZoomIsEnabled
    {
        get => _zoomIsEnabled;
        set
        {
            if (value != _zoomIsEnabled)
            {
                _zoomIsEnabled = value;
                RaisePropertyChanged(nameof(ZoomIsEnabled));
            }

            // This runs even when the value is unchanged, so setting false again still resets a
            // zoom level of 2.5 to 1 and both offsets to 0.
            if (ZoomIsEnabled)
            {
                ImageStretch = Stretch.None;
            }
            else
            {
                ImageStretch = Stretch.Uniform;
                ZoomLevel = 1;
                HorizontalOffset = 0;
                VerticalOffset = 0;
            }
        }
    }

    /// <summary>
    /// About Image.
    /// </summary>
    public double ZoomLevel
    {
        get => _zoomLevel;
        set
        {
            // Uses exact double equality, so any difference, however small, raises a notification.
            if (value == _zoomLevel) return;
            _zoomLevel = value;

            RaisePropertyChanged(nameof(ZoomLevel));
        }
    }
    /// <summary>
    /// About Image.
    /// </summary>
    public double VerticalOffset
    {
        get => _verticalOffset;
        set
        {
            if (value == _verticalOffset) return;
            _verticalOffset = value;
            RaisePropertyChanged(nameof(VerticalOffset));
        }
    }
    /// <summary>
    /// About Image.
    /// </summary>
    public double HorizontalOffset
    {
        get => _horizontalOffset;
        set
        {
            if (value == _horizontalOffset) return;
            _horizontalOffset = value;
            RaisePropertyChanged(nameof(HorizontalOffset));
        }
    }

    /// <summary>
    /// About Image.
    /// </summary>
    public Stretch ImageStretch
    {
        get => _imageStretch;
        set
        {
            if (value == _imageStretch) return;
            _imageStretch = value;
            RaisePropertyChanged(nameof(ImageStretch));
        }
    }


    /// <summary>
    /// Gets or sets a value indicating whether zooming of images is allowed.
    /// </summary>
    public static bool IsZoomingAllowed
    {
        // Static, so a change here affects every instance and does not raise a change
        // notification.
        get => _isZoomingAllowed;
        set => _isZoomingAllowed = value;
    }

    /// <summary>
    /// Updates displayed values.
    /// </summary>
    /// <param name="settings"><see cref="ImageLayoutSettings"/> </param>
    public void Update(ImageLayoutSettings? settings)
    {
        if (settings == null)
        {
            //setting null resets the displayed values to their defaults.
            var dummy = ImageLayoutSettings.GetDefaults();
            // ZoomIsEnabled must be assigned first, because turning zoom off resets zoom level and
            // offsets; the following lines then overwrite those resets with the default values.
            ZoomIsEnabled = dummy.ZoomIsEnabled;
            ZoomLevel = dummy.ZoomLevel;
            VerticalOffset = dummy.VerticalOffset;
            HorizontalOffset = dummy.HorizontalOffset;
        }
        else
        {
            // Same order as the null branch, so a saved zoom level of 2 survives being loaded with
            // zoom off. ImageStretch is not copied; it follows from ZoomIsEnabled.
            ZoomIsEnabled = settings.ZoomIsEnabled;
            ZoomLevel = settings.ZoomLevel;
            VerticalOffset = settings.VerticalOffset;
            HorizontalOffset = settings.HorizontalOffset;
            _currentId = settings.Id;
        }
    }

    /// <summary>
    /// Saves settings.
    /// </summary>
    /// <returns><see cref="ImageLayoutSettings"/>.</returns>
    public ImageLayoutSettings Save() => new ()
    {
        Id = _currentId,
        ZoomIsEnabled = ZoomIsEnabled,
        ZoomLevel = ZoomLevel,
        VerticalOffset = VerticalOffset,
        HorizontalOffset = HorizontalOffset
    };
}
