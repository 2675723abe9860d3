// Stand-in for Telerik UI for Blazor: the enums the pages set on the components.
namespace Telerik.Blazor
{
    public enum ButtonType { Submit, Button, Reset }
    public enum GridFilterMode { None, FilterRow, FilterMenu }
    public enum FilterMenuType { Menu, CheckBoxList }
    public enum GridEditMode { None, Incell, Inline, Popup }
    public enum GridEditorType { TextBox, TextArea, CheckBox }
    public enum StackLayoutOrientation { Horizontal, Vertical }
    public enum StackLayoutHorizontalAlign { Left, Center, Right, Stretch }
    public enum StackLayoutVerticalAlign { Top, Center, Bottom, Stretch }
    public enum GridLayoutVerticalAlign { Top, Center, Bottom, Stretch }
    public enum ProgressBarLabelPosition { Start, Center, End }
    public enum NotificationHorizontalPosition { Left, Center, Right }
    public enum NotificationVerticalPosition { Top, Bottom }
    public enum AnimationType { None, SlideRight, SlideAndFade }
    public enum DrawerMode { Overlay, Push }
    public enum SkeletonShapeType { Text, Rectangle, Circle }
}

namespace Telerik.Blazor.Components
{
    public enum TreeViewSelectionMode { None, Single, Multiple }
}

namespace Telerik.DataSource
{
    public enum ListSortDirection { Ascending, Descending }

    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}
