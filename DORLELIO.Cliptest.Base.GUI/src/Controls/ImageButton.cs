/*
 * Extends Button with an icon that is either an arbitrary Visual (CanvasIcon) or a FontAwesome
 * glyph, plus dependency properties for the icon's brush, size and spinning that a template can
 * bind to. UseFontAwesome and UseCanvasIcon are read-only properties worked out from CanvasIcon
 * each time they are read, so exactly one of the two icon kinds is Visible. Setting ButtonType
 * picks a preset glyph and, for most presets, fills empty Content with the enum value.
 * ContentVisibility lets a template hide the label area when Content is null.
 */
using DORLELIO.Library.FontAwesome.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORLELIO.Cliptest.Base.GUI.Controls;

public class ImageButton : Button {
    /// <summary>
    /// Overriding the default style key makes WPF look up the style keyed on ImageButton instead of
    /// Button's, so the icon properties are shown only if such a style exists.
    /// </summary>
    static ImageButton() {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
    }

    public static readonly DependencyProperty CanvasIconProperty = DependencyProperty.Register("CanvasIcon", typeof(Visual), typeof(ImageButton), new PropertyMetadata(null));

    public Visual CanvasIcon {
        get => (Visual)GetValue(CanvasIconProperty);
        set => SetValue(CanvasIconProperty, value);
    }
    public static readonly DependencyProperty FontAwesomeIconProperty = DependencyProperty.Register("FontAwesomeIcon", typeof(FontAwesomeIcon), typeof(ImageButton), new PropertyMetadata(FontAwesomeIcon.None));

    public FontAwesomeIcon FontAwesomeIcon {
        get => (FontAwesomeIcon)GetValue(FontAwesomeIconProperty);
        set => SetValue(FontAwesomeIconProperty, value);
    }

    public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register("IconBrush", typeof(Brush), typeof(ImageButton), new PropertyMetadata(Brushes.Black));
    public Brush IconBrush {
        get => (Brush)GetValue(IconBrushProperty);
        set => SetValue(IconBrushProperty, value);
    }

    public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(double), typeof(ImageButton), new PropertyMetadata(20.0));

    public double IconWidth {
        get => (double)GetValue(IconWidthProperty);
        set => SetValue(IconWidthProperty, value);
    }

    public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(double), typeof(ImageButton), new PropertyMetadata(20.0));
    public double IconHeight {
        get => (double)GetValue(IconHeightProperty);
        set => SetValue(IconHeightProperty, value);
    }

    public static readonly DependencyProperty IconIsSpinningProperty = DependencyProperty.Register("IconIsSpinning", typeof(bool), typeof(ImageButton), new PropertyMetadata(false));
    public bool IconIsSpinning {
        get => (bool)GetValue(IconIsSpinningProperty);
        set => SetValue(IconIsSpinningProperty, value);
    }

    /// <summary>
    /// These are ordinary getters, not dependency properties, so they report CanvasIcon as it is at
    /// the moment they are read.
    /// </summary>
    public Visibility UseFontAwesome => CanvasIcon == null ? Visibility.Visible : Visibility.Collapsed;
    public Visibility UseCanvasIcon => CanvasIcon != null ? Visibility.Visible : Visibility.Collapsed;

    #region ButtonType
    public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register(
        nameof(ButtonType), typeof(ImageButtonType?),
        typeof(ImageButton), new PropertyMetadata(null, ButtonTypeChanged_Callback));

    /// <summary>
    /// Runs whenever ButtonType changes, and overwrites any FontAwesomeIcon set earlier.
    /// </summary>
    private static void ButtonTypeChanged_Callback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        // Setting ButtonType back to null returns here, so the icon and Content from the last
        // preset stay as they were.
        if(e.NewValue is not ImageButtonType buttonType)
            return;
        if(d is not ImageButton imgButton)
            return;

        // Only empty Content is filled, so a label set by the caller wins. Refresh is left
        // icon-only. For example, ButtonType Save on a button with no content makes Content the
        // enum value Save.
        if(imgButton.Content == null && buttonType != ImageButtonType.Refresh)
            imgButton.Content = buttonType;

        switch(buttonType) {
            case ImageButtonType.Add:
                imgButton.FontAwesomeIcon = FontAwesomeIcon.Plus;
                break;
            case ImageButtonType.Remove:
                imgButton.FontAwesomeIcon = FontAwesomeIcon.TrashAlt;
                break;
            case ImageButtonType.Save:
                imgButton.FontAwesomeIcon = FontAwesomeIcon.Save;
                break;
            case ImageButtonType.Discard:
                imgButton.FontAwesomeIcon = FontAwesomeIcon.Times;
                break;
            case ImageButtonType.Refresh:
                imgButton.FontAwesomeIcon = FontAwesomeIcon.SyncAlt;
                break;
            // Any enum value not listed above clears the glyph to None.
            default:
                imgButton.FontAwesomeIcon = FontAwesomeIcon.None;
                break;
        }
    }
    public ImageButtonType? ButtonType {
        get => (ImageButtonType?)GetValue(ButtonTypeProperty);
        set => SetValue(ButtonTypeProperty, value);
    }

    /// <summary>
    /// Null Content gives Collapsed, and any other value, including an empty string, gives Visible.
    /// </summary>
    public Visibility ContentVisibility => Content == null ? Visibility.Collapsed : Visibility.Visible;
    #endregion ButtonType
}
