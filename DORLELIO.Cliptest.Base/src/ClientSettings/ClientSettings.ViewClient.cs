/*
 * Declares the serializable shapes that the client settings store for operators, monitor and
 * window layouts, and dashboard controls, plus further members of the test, scanner, printer and
 * view client app configuration. Three base types (LayoutSettingsBase,
 * DashboardControlSettingsBase and MonitorLayoutBase) carry XmlInclude lists, which let
 * XmlSerializer write and read derived instances through base-typed properties and lists. A new
 * derived type that is not added to its base's list cannot be serialized that way.
 * MonitorSettings.PossibleMonitorLayouts is a static catalog with one layout per user interface
 * under fixed ids. AppConfigClient.Save writes the view client configuration to a folder built
 * from the client id.
 */
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using System.Xml.Serialization;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

// The ViewClient's (002) part of the client settings: operators, monitor layouts and dashboard controls, written from 002's callers.
namespace DORLELIO.Cliptest.Base.ClientSettings
{
    [Serializable]
    public partial class Operator
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild an operator; the
        /// properties are then filled from the stored elements.
        /// </summary>
        public Operator() { }
        /// <summary>
        /// Sets all four properties at once; no check is made for an empty username or a duplicate
        /// among OperatorSettings.Operators.
        /// </summary>
        public Operator(string username, string password, OperatorGroups group, bool canLoginByScan)
        {
            Username = username;
            Password = password;
            Group = group;
            CanLoginByScan = canLoginByScan;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public OperatorGroups Group { get; set; }
        public bool CanLoginByScan { get; set; }
    }

    [Serializable]
    public partial class OperatorSettings
    {
        /// <summary>
        /// Starts as an empty list, so operators can be added to a fresh instance without a null
        /// check.
        /// </summary>
        public List<Operator> Operators { get; set; } = new List<Operator>();
        public bool AuthorizeSettingsAccess { get; set; }
        public bool AuthorizeAppExit { get; set; }
        public bool EnableAuthentication { get; set; }
    }

    [Serializable]
    [XmlInclude(typeof(MatrixLayoutSettings)), XmlInclude(typeof(ImageLayoutSettings)), XmlInclude(typeof(ListLayoutSettings)),
     XmlInclude(typeof(BELTEZALayoutSettings)), XmlInclude(typeof(ClipStateLayoutSettings)),
     XmlInclude(typeof(ClipStateEmptyTestLayoutSettings)), XmlInclude(typeof(DashboardLayoutSettings))]
    public partial class LayoutSettingsBase
    {
        /// <summary>
        /// Through the XmlInclude list on this class, a LayoutSettingsBase-typed property such as
        /// WindowLayout.LayoutSettings can hold any of the seven listed derived types.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Which interface these settings belong to; for example, ImageLayoutSettings.GetDefaults
        /// sets ImageInterface here.
        /// </summary>
        public UserInterfaceTypes UIType { get; set; }
    }

    [Serializable]
    public partial class MatrixLayoutSettings : LayoutSettingsBase
    {
        /// <summary>
        /// The matrix bounds are kept as text; this type neither parses them nor checks that a
        /// minimum lies below its maximum.
        /// </summary>
        public string MinX { get; set; }
        public string MaxX { get; set; }
        public string MinY { get; set; }
        public string MaxY { get; set; }
    }
    [Serializable] public partial class BELTEZALayoutSettings : LayoutSettingsBase { }
    [Serializable]
    public partial class ClipStateLayoutSettings : LayoutSettingsBase
    {
        /// <summary>
        /// Widths of the coordinate and LED columns; ClipStateEmptyTestLayoutSettings declares
        /// members with the same names in a separate type.
        /// </summary>
        public double ColumnWidthCoordinates { get; set; }
        public double ColumnWidthLED { get; set; }
    }
    [Serializable] public partial class ClipStateEmptyTestLayoutSettings : LayoutSettingsBase { }

    [Serializable]
    public partial class ListLayoutSettings : LayoutSettingsBase
    {
        /// <summary>
        /// Starts empty, so a new list layout has no column entries until they are added.
        /// </summary>
        public List<ListViewItemSetting> Columns { get; set; } = new List<ListViewItemSetting>();
    }

    [Serializable]
    public partial class ListViewItemSetting
    {
        /// <summary>
        /// Id of one list entry, stored with that entry's grid view state as an opaque string.
        /// </summary>
        public Guid Id { get; set; }
        public string GridViewSettings { get; set; }
    }

    [Serializable]
    public partial class DataGridLayoutEntrySetting
    {
        /// <summary>
        /// Has no base type and appears in no XmlInclude list, so it never stands in for a
        /// LayoutSettingsBase.
        /// </summary>
        public string GridViewSettings { get; set; }
    }

    [Serializable]
    public partial class ImageLayoutSettings : LayoutSettingsBase
    {
        /// <summary>
        /// Sets only UIType; the rest keeps its initializers from the second part of this class:
        /// offsets 0, zoom off and ZoomLevel 1.
        /// </summary>
        public static ImageLayoutSettings GetDefaults() => new ImageLayoutSettings { UIType = UserInterfaceTypes.ImageInterface };
    }

    [Serializable]
    public partial class DashboardLayoutSettings : LayoutSettingsBase
    {
        /// <summary>
        /// Created with an empty control list, so a new dashboard layout has no panes until
        /// controls are added.
        /// </summary>
        public DashboardControlSettings DashboardControlSettings { get; set; } = new DashboardControlSettings();
        public string DashboardSettings { get; set; }
        public bool PaneHeaderVisible { get; set; }
        public bool SplittersEnabled { get; set; }
        public bool WindowTitleBarEnabled { get; set; }
        /// <summary>
        /// Logo alignments are kept as strings and are not parsed here.
        /// </summary>
        public string LogoVerticalAlignment { get; set; }
        public string LogoHorizontalAlignment { get; set; }
        public string Background { get; set; }
        public bool UseStaticBackgroundColor { get; set; }
    }

    [Serializable]
    public partial class DashboardControlSettings
    {
        /// <summary>
        /// Typed as the base class; each entry's derived type survives XML round trips only because
        /// it is listed in DashboardControlSettingsBase's XmlInclude attributes.
        /// </summary>
        public List<DashboardControlSettingsBase> DashboardControlSettingsList { get; set; } = new List<DashboardControlSettingsBase>();
    }

    [Serializable]
    [XmlInclude(typeof(TextControlSettings)), XmlInclude(typeof(ImageControlSettings)), XmlInclude(typeof(WebControlSettings)),
     XmlInclude(typeof(ChartControlSettings)), XmlInclude(typeof(AnimationControlSettings)), XmlInclude(typeof(ProgressControlSettings)),
     XmlInclude(typeof(GridLayoutControlSettings)), XmlInclude(typeof(ImageLayoutControlSettings)), XmlInclude(typeof(ListLayoutControlSettings))]
    public partial class DashboardControlSettingsBase
    {
        /// <summary>
        /// Used by XmlSerializer and leaves Id and ControlType at their default values until the
        /// stored elements overwrite them.
        /// </summary>
        public DashboardControlSettingsBase() { }
        /// <summary>
        /// Sets only ControlType, so Id, and with it TagName, stays at its default until it is set
        /// separately or the next constructor is used.
        /// </summary>
        public DashboardControlSettingsBase(DashboardControlType controlType) => ControlType = controlType;
        /// <summary>
        /// Chains to the control-type constructor first, then sets Id.
        /// </summary>
        public DashboardControlSettingsBase(Guid id, DashboardControlType controlType) : this(controlType) => Id = id;

        public Guid Id { get; set; }
        // the pane's serialization tag is the control's id (DashboardOperatorWindowViewModel)
        public string TagName => Id.ToString();
        public DashboardControlType ControlType { get; set; }
        public string Background { get; set; }
        public string Foreground { get; set; }
        public bool UseStaticBackgroundColor { get; set; }
    }

    [Serializable]
    public partial class TextControlSettings : DashboardControlSettingsBase
    {
        /// <summary>
        /// Parameterless for XmlSerializer.
        /// </summary>
        public TextControlSettings() { }
        /// <summary>
        /// The base call sets ControlType before Text is assigned.
        /// </summary>
        public TextControlSettings(DashboardControlType controlType, string text) : base(controlType) => Text = text;
        /// <summary>
        /// Chains through the text constructor, which chains to the base, then overrides the
        /// inherited colors; both are stored as given strings.
        /// </summary>
        public TextControlSettings(DashboardControlType controlType, string text, string background, string foreground) : this(controlType, text)
        {
            Background = background;
            Foreground = foreground;
        }

        public string Text { get; set; }
        public CounterType CounterType { get; set; }
        public EventingTestResult TestResult { get; set; }
        public EventingTestType TestType { get; set; }
    }

    [Serializable]
    public partial class ImageControlSettings : DashboardControlSettingsBase
    {
        public ImageControlSettings() { }
        /// <summary>
        /// Path is stored as given; this type does not check whether it exists.
        /// </summary>
        public ImageControlSettings(DashboardControlType controlType, string path) : base(controlType) => Path = path;
        public string Path { get; set; }
    }

    [Serializable]
    public partial class WebControlSettings : DashboardControlSettingsBase
    {
        public WebControlSettings() { }
        public WebControlSettings(DashboardControlType controlType, string path) : base(controlType) => Path = path;
        public string Path { get; set; }
    }

    [Serializable]
    public partial class ChartControlSettings : DashboardControlSettingsBase
    {
        public ChartControlSettings() { }
        public ChartControlSettings(DashboardControlType controlType) : base(controlType) { }
        /// <summary>
        /// Sets the inherited static-background flag and both colors; the other constructors leave
        /// them at their defaults.
        /// </summary>
        public ChartControlSettings(DashboardControlType controlType, bool useStaticBackgroundColor, string background, string foreground) : base(controlType)
        {
            UseStaticBackgroundColor = useStaticBackgroundColor;
            Background = background;
            Foreground = foreground;
        }
    }

    [Serializable]
    public partial class AnimationControlSettings : DashboardControlSettingsBase
    {
        public AnimationControlSettings() { }
        public AnimationControlSettings(DashboardControlType controlType) : base(controlType) { }
        /// <summary>
        /// Like the chart form, but without a foreground.
        /// </summary>
        public AnimationControlSettings(DashboardControlType controlType, bool useStaticBackgroundColor, string background) : base(controlType)
        {
            UseStaticBackgroundColor = useStaticBackgroundColor;
            Background = background;
        }
    }

    [Serializable]
    public partial class ProgressControlSettings : DashboardControlSettingsBase
    {
        public ProgressControlSettings() { }
        /// <summary>
        /// Orientation is kept as a string and is not parsed here.
        /// </summary>
        public ProgressControlSettings(DashboardControlType controlType, string orientation) : base(controlType) => Orientation = orientation;
        public string Orientation { get; set; }
    }

    [Serializable]
    public partial class GridLayoutControlSettings : DashboardControlSettingsBase
    {
        public GridLayoutControlSettings() { }
        public GridLayoutControlSettings(DashboardControlType controlType) : base(controlType) { }
        /// <summary>
        /// Both lists start empty, so a new grid control has no clip states or column settings.
        /// </summary>
        public List<ClipTestState> EnabledClipStates { get; set; } = new List<ClipTestState>();
        public List<GridLayoutColumnSetting> FilterGridColumns { get; set; } = new List<GridLayoutColumnSetting>();
    }

    [Serializable]
    public partial class GridLayoutColumnSetting
    {
        /// <summary>
        /// Holds a column's position (Index), sort order, width, visibility and filter; no check
        /// ties FilterMin to FilterMax or keeps Index values unique.
        /// </summary>
        public DashboardGridColumn Name { get; set; }
        public bool IsSortedDescending { get; set; }
        public string FilterPattern { get; set; }
        public int SortIndex { get; set; }
        public int Index { get; set; }
        public double Width { get; set; }
        public bool IsVisible { get; set; }
        public int FilterMin { get; set; }
        public int FilterMax { get; set; }
    }

    [Serializable]
    public partial class ImageLayoutControlSettings : DashboardControlSettingsBase
    {
        /// <summary>
        /// Fixes ControlType to ImageLayout, including for XmlSerializer's calls, although a stored
        /// ControlType element still overwrites it afterwards.
        /// </summary>
        public ImageLayoutControlSettings() : base(DashboardControlType.ImageLayout) { }
        /// <summary>
        /// Chains to the parameterless constructor so the wrapped settings get the ImageLayout
        /// control type as well.
        /// </summary>
        public ImageLayoutControlSettings(ImageLayoutSettings settings) : this() => Settings = settings;
        public ImageLayoutSettings Settings { get; set; }
    }

    [Serializable]
    public partial class ListLayoutControlSettings : DashboardControlSettingsBase
    {
        public ListLayoutControlSettings() { }
        /// <summary>
        /// Keeps the statuses as one unparsed string.
        /// </summary>
        public ListLayoutControlSettings(string statuses) => Statuses = statuses;
        public string Statuses { get; set; }
    }

    [Serializable]
    [XmlInclude(typeof(ListMonitorLayout)), XmlInclude(typeof(ImageMonitorLayout)), XmlInclude(typeof(MatrixMonitorLayout)),
     XmlInclude(typeof(BELTEZAMonitorLayout)), XmlInclude(typeof(ClipStateMonitorLayout)),
     XmlInclude(typeof(ClipStateEmptyTestMonitorLayout)), XmlInclude(typeof(DashboardMonitorLayout))]
    public partial class MonitorLayoutBase
    {
        /// <summary>
        /// The layout's id, of which the static PossibleMonitorLayouts fixes one per interface.
        /// </summary>
        public Guid Id { get; set; }
        public string Description { get; set; }
        public UserInterfaceTypes UIType { get; set; }
        /// <summary>
        /// Base-typed; the XmlInclude list on LayoutSettingsBase decides which derived settings can
        /// be stored here.
        /// </summary>
        public LayoutSettingsBase LayoutSettings { get; set; }
    }

    [Serializable]
    public partial class ListMonitorLayout : MonitorLayoutBase
    {
        // ids of the list entries shown side by side
        public List<Guid> Columns { get; set; } = new List<Guid> { new Guid("00000000-0000-0000-0000-000000000101") };
    }

    [Serializable] public partial class ImageMonitorLayout : MonitorLayoutBase { }
    [Serializable] public partial class MatrixMonitorLayout : MonitorLayoutBase { }
    [Serializable] public partial class BELTEZAMonitorLayout : MonitorLayoutBase { }
    [Serializable] public partial class ClipStateMonitorLayout : MonitorLayoutBase { }
    [Serializable] public partial class ClipStateEmptyTestMonitorLayout : MonitorLayoutBase { }

    [Serializable]
    public partial class DashboardMonitorLayout : MonitorLayoutBase
    {
        /// <summary>
        /// Sets UIType on every construction; when deserializing, XmlSerializer runs this first, so
        /// a stored UIType still wins.
        /// </summary>
        public DashboardMonitorLayout() => UIType = UserInterfaceTypes.DashboardInterface;
        /// <summary>
        /// Chains to the parameterless constructor to get the dashboard UIType, then sets
        /// description and id.
        /// </summary>
        public DashboardMonitorLayout(string description, Guid id) : this()
        {
            Description = description;
            Id = id;
        }
    }

    [Serializable]
    public partial class CounterEventing
    {
    }

    public partial class ClientSettings
    {
        /// <summary>
        /// Created with an empty receiver list; ReceiverSetting.GetDefaults supplies a ready entry
        /// to add.
        /// </summary>
        public List<ReceiverSetting> Receivers { get; set; } = new List<ReceiverSetting>();
        /// <summary>
        /// Filled by DisplaySettings.GetDefaults when a ClientSettings is constructed.
        /// </summary>
        public DisplaySettings Display { get; set; } = DisplaySettings.GetDefaults();
        public OperatorSettings OperatorSettings { get; set; } = new OperatorSettings();
        public List<CounterEventing> CounterEvents { get; set; } = new List<CounterEventing>();
        public bool PrintingIsEnabled { get; set; }
        public bool ExpertView { get; set; }
    }

    public partial class TestSettings
    {
        /// <summary>
        /// The period and time values carry no unit in this type, and no range check is made on
        /// them.
        /// </summary>
        public int LatencyPeriod { get; set; }
        public int MaximumCliptestTime { get; set; }
        public int MaximumEmptyTestTime { get; set; }
        public ClipGroupBehaviour ClipGroupBehaviour { get; set; }
        public bool GroupCanGetNioEnabled { get; set; }
        public bool EmptyTestBeforClipTest { get; set; }
        public bool LoadOnlyClipsForActualWorkplace { get; set; }
        public CriticalEventTrigger CriticalEventTrigger { get; set; }
        public string CriticalEventsTextPattern { get; set; }
        public bool EnableWatchForCriticalEvents { get; set; }
        public string XMLDirectoryPath { get; set; }
        public string CSVDirectoryPath { get; set; }
    }

    public partial class ScannerMessageSetting
    {
        /// <summary>
        /// Parameterless for XmlSerializer; Id still receives a new Guid from its initializer
        /// before any stored value replaces it.
        /// </summary>
        public ScannerMessageSetting() { }
        /// <summary>
        /// Sets position and type; the Required flags stay false unless set afterwards, as
        /// GetDefault does.
        /// </summary>
        public ScannerMessageSetting(int sequence, ScannerMessageType messageType)
        {
            Sequence = sequence;
            MessageType = messageType;
        }

        /// <summary>
        /// The flags are independent; nothing here prevents a message from being required for both
        /// test types.
        /// </summary>
        public string Separator { get; set; }
        public bool ForceScan { get; set; }
        public bool RequiredForCliptest { get; set; }
        public bool RequiredForEmptytest { get; set; }

        // a new setting of a message type at a position of the sequence (the ViewClient's scan code page)
        public static ScannerMessageSetting GetDefault(ScannerMessageType messageType, int sequence, TestType testType) =>
            new ScannerMessageSetting(sequence, messageType) { RequiredForCliptest = testType != TestType.EmptyTest, RequiredForEmptytest = testType == TestType.EmptyTest };
    }

    public partial class ScannerSetting
    {
        /// <summary>
        /// New scanners start as RS232.
        /// </summary>
        public ScannerTypes Type { get; set; } = ScannerTypes.RS232;
        // whether the ViewClient's port of this scanner receives (set when it starts the scanner)
        [System.Xml.Serialization.XmlIgnore]
        public bool IsReceiving { get; set; }

        /// <summary>
        /// Names the scanner "Scanner" and takes the serial port defaults for the scanner device
        /// type.
        /// </summary>
        public static ScannerSetting GetDefaults() => new ScannerSetting { Name = "Scanner", ComPort = RS232SettingsBase.GetDefaults(RS232DeviceType.Scanner) };
    }

    public partial class MonitorSettings
    {
        // the layouts a monitor can show, one per user interface; their ids are what saved window layouts refer to
        public static List<MonitorLayoutBase> PossibleMonitorLayouts { get; } = new List<MonitorLayoutBase>
        {
            new ListMonitorLayout { Id = new Guid("00000000-0000-0000-0000-000000000001"), Description = "List", UIType = UserInterfaceTypes.ListInterface },
            new MatrixMonitorLayout { Id = new Guid("00000000-0000-0000-0000-000000000002"), Description = "Matrix", UIType = UserInterfaceTypes.MatrixInterface },
            new ImageMonitorLayout { Id = new Guid("00000000-0000-0000-0000-000000000003"), Description = "Image", UIType = UserInterfaceTypes.ImageInterface },
            new BELTEZAMonitorLayout { Id = new Guid("00000000-0000-0000-0000-000000000004"), Description = "BELTEZA", UIType = UserInterfaceTypes.BELTEZAInterface },
            new ClipStateMonitorLayout { Id = new Guid("00000000-0000-0000-0000-000000000005"), Description = "Clip states", UIType = UserInterfaceTypes.ClipStateClipTestInterface },
            new ClipStateEmptyTestMonitorLayout { Id = new Guid("00000000-0000-0000-0000-000000000006"), Description = "Empty test", UIType = UserInterfaceTypes.ClipStateEmptyTestInterface },
            new DashboardMonitorLayout("Dashboard", new Guid("00000000-0000-0000-0000-000000000007")),
        };

        /// <summary>
        /// Returns a new instance on each call, so callers never share one default object.
        /// </summary>
        public static MonitorSettings GetDefaults() => new MonitorSettings();
    }

    public partial class WindowLayout
    {
        /// <summary>
        /// Parameterless for XmlSerializer.
        /// </summary>
        public WindowLayout() { }
        /// <summary>
        /// Assigns all six values in one step; no check is made for a null layoutSettings or for
        /// the screen number's range.
        /// </summary>
        public WindowLayout(Guid layoutId, LayoutSettingsBase layoutSettings, string name, OperatorWindowType windowType,
            DataTypes.ClientSettings.OperatorHeaderSettings operatorHeaderSettings, int screenNumber)
        {
            LayoutId = layoutId;
            LayoutSettings = layoutSettings;
            Name = name;
            WindowType = windowType;
            OperatorHeaderSettings = operatorHeaderSettings;
            ScreenNumber = screenNumber;
        }

        /// <summary>
        /// Identifies a monitor layout, as PossibleMonitorLayouts' ids do, while LayoutSettings
        /// holds this window's own settings instance.
        /// </summary>
        public Guid LayoutId { get; set; }
        public LayoutSettingsBase LayoutSettings { get; set; }
        public OperatorWindowType WindowType { get; set; }
        public DataTypes.ClientSettings.OperatorHeaderSettings OperatorHeaderSettings { get; set; }
        /// <summary>
        /// The screen number is kept as given.
        /// </summary>
        public int ScreenNumber { get; set; }
    }

    public partial class ClipStateEmptyTestLayoutSettings
    {
        /// <summary>
        /// Declared separately from ClipStateLayoutSettings' identically named widths; copying
        /// between the two layouts must be done member by member.
        /// </summary>
        public double ColumnWidthCoordinates { get; set; }
        public double ColumnWidthLED { get; set; }
    }

    public partial class ImageLayoutSettings
    {
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public bool ZoomIsEnabled { get; set; }
        /// <summary>
        /// Starts at 1, while the offsets start at 0 and zoom is off.
        /// </summary>
        public double ZoomLevel { get; set; } = 1;
    }

    public partial class ListLayoutControlSettings
    {
        /// <summary>
        /// Grid view state kept as an opaque string beside Statuses.
        /// </summary>
        public string GridViewSettings { get; set; }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public static partial class Constants
    {
        // the ViewClient's scanner settings page is shown and its scanners are started
        public const bool EnabledViewScannerSettingTab = true;
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Configs
{
    public partial class PrinterEventing
    {
        public bool CancelEnabled { get; set; }
        public string ConfirmPrintoutValue { get; set; }
        public bool ExportToXML { get; set; }

        /// <summary>
        /// Sets only Name; every flag and value declared in the class parts shown stays false or
        /// null.
        /// </summary>
        public static PrinterEventing GetDefaults(string name = null) => new PrinterEventing { Name = name };
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.ViewClient
{
    public partial class AppConfigClient
    {
        /// <summary>
        /// Each member is paired with a literal in its Setting attribute, and the types match, for
        /// example a double literal on the double window geometry.
        /// </summary>
        [Setting("http://127.0.0.1:50183")]
        public string ServiceUri { get; set; }
        [Setting(true)]
        public bool SignalRIsEnabled { get; set; }
        [Setting(800d)]
        public double Width { get; set; }
        [Setting(600d)]
        public double Height { get; set; }
        [Setting(0d)]
        public double Top { get; set; }
        [Setting(0d)]
        public double Left { get; set; }
        [Setting("Normal")]
        public string WindowState { get; set; }
        [Setting("en")]
        public string LanguageKey { get; set; }
        [Setting(false)]
        public bool AutostartIsEnabled { get; set; }
        [Setting(true)]
        public bool MatrixLayoutShowLED { get; set; }
        [Setting(true)]
        public bool MatrixLayoutShowDescription { get; set; }
        /// <summary>
        /// Filled by the generic GetDefaults, whose out value is discarded, so a new
        /// AppConfigClient starts with debug log settings that are not null.
        /// </summary>
        [Setting]
        public LogDebugSettings LogDebug { get; set; } = GetDefaults<LogDebugSettings>(out _);
        // read as a static by the operator headers
        public static bool EnableHeaderAnimations { get; set; }

        /// <summary>
        /// Builds the path from the program data folders, the client id and the file name; a null
        /// clientId is replaced by an empty string because Path.Combine throws on null arguments.
        /// </summary>
        public void Save(string clientId) => Write(this, Path.Combine(Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder,
            Constants.AppConfigViewClientFolder, clientId ?? string.Empty, Constants.AppConfigViewClientFilename));
    }
}
