// Stand-in for Telerik UI for WPF (compile-only): the Rad controls the parts use, each on the nearest WPF control.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs { }
}

namespace Telerik.Windows.Controls
{
    public class RadWindow : Window
    {
        /// <summary>Telerik's RadWindow takes any content control as owner; the window that holds it owns this one.</summary>
        public new ContentControl Owner
        {
            get => base.Owner;
            set => base.Owner = value as Window ?? GetWindow(value);
        }

        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.Register(nameof(DialogResult), typeof(bool?), typeof(RadWindow));

        public new bool? DialogResult
        {
            get => (bool?)GetValue(DialogResultProperty);
            set => SetValue(DialogResultProperty, value);
        }
    }

    public class RadButton : Button { }

    public class RadComboBox : ComboBox { }

    public class RadTabControl : TabControl { }

    public class RadTabItem : TabItem { }

    public class RadSlider : Slider { }

    public class RadWatermarkTextBox : TextBox { }

    public class RadNumericUpDown : RangeBase { }

    public class RadTreeView : TreeView
    {
        /// <summary>
        /// This stub never raises LoadOnDemand, while Telerik raises it when an item with load on
        /// demand enabled is expanded.
        /// </summary>
        public event EventHandler<RadRoutedEventArgs> LoadOnDemand;
    }

    public enum DropPosition { Before, Inside, After }

    public class RadTreeViewItem : TreeViewItem
    {
        public bool IsLoadOnDemandEnabled { get; set; }
    }

    public class RadMenuItem : MenuItem { }

    public class RadContextMenu : ContextMenu
    {
        /// <summary>
        /// Unlike Telerik's attached property, this sets the plain WPF ContextMenu and throws on an
        /// element that is not a FrameworkElement.
        /// </summary>
        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => ((FrameworkElement)element).ContextMenu = value;

        /// <summary>The element of type T under the mouse where the menu was opened, or null.</summary>
        public T GetClickedElement<T>() where T : FrameworkElement
        {
            var element = Mouse.DirectlyOver as DependencyObject;
            while (element != null && element is not T)
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element as T;
        }
    }

    public enum AlertScreenPosition { BottomRight, BottomCenter, BottomLeft, TopRight, TopCenter, TopLeft }

    public class RadDesktopAlert : HeaderedContentControl
    {
        public bool ShowCloseButton { get; set; }

        public DataTemplate IconTemplate { get; set; }

        public double IconColumnWidth { get; set; }

        public int ShowDuration { get; set; }
    }

    public class RadDesktopAlertManager
    {
        private readonly List<RadDesktopAlert> _alerts = new List<RadDesktopAlert>();

        /// <summary>
        /// The stub only stores the alert and never shows it, while Telerik shows it as a popup on
        /// screen.
        /// </summary>
        public void ShowAlert(RadDesktopAlert alert, bool useAnimation) => _alerts.Add(alert);

        public void CloseAllAlerts(bool useAnimation) => _alerts.Clear();
    }

    public static class ParentOfTypeExtensions
    {
        /// <summary>The nearest ancestor of type T in the visual tree, or null.</summary>
        public static T GetVisualParent<T>(this DependencyObject element) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(element);
            while (parent != null && parent is not T)
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
