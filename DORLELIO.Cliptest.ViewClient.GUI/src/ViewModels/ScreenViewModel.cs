using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

/// <summary>
/// View model for display settings of a specific screen in the settings window
/// </summary>
public class ScreenViewModel : PageViewModelBase
{
    #region Fields

    private Screen screen;
    private int    number = -1;
    private string    name = string.Empty;
    private OperatorWindowType windowType = OperatorWindowType.Unassigned;
    private MonitorLayoutBase configuredLayout;
    private OperatorHeaderSettingsViewModel configuredHeader;
    private Visibility      layoutConfigVisibility = Visibility.Hidden;
    private string previewBottom = string.Empty;
    private ExtendedObservableCollection<MonitorLayoutBase> possibleMonitorLayouts;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the screen of this display setting
    /// </summary>
    public Screen Screen
    {
        get => screen;
        set
        {
            if (value == screen) return;
            screen = value;
            RaisePropertyChanged(nameof(Screen));
        }
    }

    /// <summary>
    /// Gets or sets the number of this display (starting with 1)
    /// </summary>
    public int Number
    {
        get => number;
        set
        {
            if (value == number) return;
            number = value;
            RaisePropertyChanged(nameof(Number));
        }
    }

    /// <summary>
    /// Gets or sets the name of this display
    /// </summary>
    public string Name
    {
        get => name;
        set
        {
            if (value == name) return;
            name = value;
            RaisePropertyChanged(nameof(Name));
        }
    }

    /// <summary>
    /// Gets or sets the assigned Window for this screen
    /// </summary>
    public OperatorWindowType WindowType
    {
        get => windowType;
        set
        {
            if (value == windowType) return;
            windowType = value;
            // Visibility is updated before the layout list changes, so bindings see the new
            // visibility first.
            CheckLayoutVisibility();

            switch (WindowType)
            {
                case OperatorWindowType.MonitorView:
                    // Only MonitorView gets this filtered copy; automation board layouts are left
                    // out so they can't be picked for a plain monitor window.
                    PossibleMonitorLayouts = new ExtendedObservableCollection<MonitorLayoutBase>(MonitorSettings.PossibleMonitorLayouts.Where(layout => layout.UIType != UserInterfaceTypes.DashboardInterface));
                    ConfiguredLayout = PossibleMonitorLayouts?.FirstOrDefault(layout => layout.UIType == UserInterfaceTypes.Monitor);
                    // ConfiguredHeader is null until Update assigns one, so a window type change
                    // before the first Update skips the header reset.
                    if (ConfiguredHeader is not null)
                    {
                        ConfiguredHeader.SelectedOperatorHeader = OperatorHeaderType.Standard;
                    }
                    break;
                
                case OperatorWindowType.AMBOperatorView:
                    // we want to display all layouts, for all user interfaces
                    PossibleMonitorLayouts = new ExtendedObservableCollection<MonitorLayoutBase>(MonitorSettings.PossibleMonitorLayouts);
                    var dashboardLayout = PossibleMonitorLayouts?.FirstOrDefault(layout => layout.UIType == UserInterfaceTypes.DashboardInterface);
                    if (dashboardLayout is not null)
                    {
                        // A new DashboardMonitorLayout is built from the found layout's
                        // description and id, so ConfiguredLayout is not an item of
                        // PossibleMonitorLayouts.
                        ConfiguredLayout = new DashboardMonitorLayout(dashboardLayout.Description, dashboardLayout.Id);
                    }
                    else
                    {
                        // With no automation board layout available, a dashboard layout named
                        // "Dashboard" with an all-zero Guid is used, so ConfiguredLayout is never
                        // left null for this window type.
                        ConfiguredLayout = new DashboardMonitorLayout("Dashboard", new Guid("00000000-0000-0000-0000-000000000000"));
                    }
                    break;
            }

            RaisePropertyChanged(nameof(WindowType));
        }
    }

    /// <summary>
    /// Gets or sets the configured monitor layout
    /// </summary>
    public MonitorLayoutBase? ConfiguredLayout
    {
        get => configuredLayout;
        set
        {
            if (value == configuredLayout) return;
            configuredLayout = value;
            UpdatePreview();
            RaisePropertyChanged(nameof(ConfiguredLayout));
        }
    }

    /// <summary>
    /// Gets or sets the configured header for operator windows
    /// </summary>
    public OperatorHeaderSettingsViewModel ConfiguredHeader
    {
        get => configuredHeader;
        set
        {
            if (value == configuredHeader) return;
            configuredHeader = value;
            UpdatePreview();
            RaisePropertyChanged(nameof(ConfiguredHeader));
        }
    }

    /// <summary>
    /// Determines whether the layout configuration components are visible
    /// </summary>
    public Visibility LayoutConfigVisibility
    {
        get => layoutConfigVisibility;
        set
        {
            // No equality check, so setting the same value still raises PropertyChanged.
            layoutConfigVisibility = value;
            RaisePropertyChanged(nameof(LayoutConfigVisibility));
        }
    }

    /// <summary>
    /// Gets or sets the preview bottom area
    /// </summary>
    public string PreviewBottom
    {
        get => previewBottom;
        set
        {
            if (value == previewBottom) return;
            previewBottom = value;
            RaisePropertyChanged(nameof(PreviewBottom));
        }
    }

    /// <summary>
    /// Gets or sets a list of possible monitor layouts for the selected window type
    /// </summary>
    public ExtendedObservableCollection<MonitorLayoutBase> PossibleMonitorLayouts
    {
        get => possibleMonitorLayouts;
        set
        {
            if (value == possibleMonitorLayouts) return;
            possibleMonitorLayouts = value;
            RaisePropertyChanged(nameof(PossibleMonitorLayouts));
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Updates the GUI for the given MonitorSettings
    /// </summary>
    public void Update(MonitorSettings settings)
    {
        // Screens are matched by Number, which starts at -1; a screen whose number was never set
        // finds no saved config and takes the default branch.
        var config = settings.SelectedWindowLayouts.FirstOrDefault(lay => lay.ScreenNumber == Number);
        if (config is not null)
        {
            // layout settings
            WindowType = config.WindowType;

            var orHeader = new OperatorHeaderSettingsViewModel();
            orHeader.Update(config.OperatorHeaderSettings);
            ConfiguredHeader = orHeader;

            // Runs after WindowType was set above, so the lookup searches the list built for the
            // saved window type. If the type was unchanged, the setter returned early and the list
            // from the earlier assignment is kept.
            var layout = PossibleMonitorLayouts.FirstOrDefault(layout => layout.Id.Equals(config.LayoutId));

            if (layout is not null)
            {
                // The saved settings are written onto the shared layout object from the possible
                // list, not onto a copy, so the next Update for any screen sees them on that
                // object too.
                layout.LayoutSettings = config.LayoutSettings;
            }

            // When no layout matches the saved id, ConfiguredLayout keeps whatever the WindowType
            // setter or an earlier Update chose.
            if (layout is not null)
            {
                ConfiguredLayout = layout;
            }
        }
        else
        {
            // If WindowType is already MonitorView, the setter returns early and
            // PossibleMonitorLayouts is not rebuilt; the Monitor layout is then looked up in the
            // existing list, which throws if it was never assigned.
            WindowType = OperatorWindowType.MonitorView;
            ConfiguredLayout = PossibleMonitorLayouts.FirstOrDefault(layout => layout.UIType == UserInterfaceTypes.Monitor);
            ConfiguredHeader = new OperatorHeaderSettingsViewModel();
        }

        // Runs after both branches; the AMB operator view shows no header preview, so any preview
        // text set by the header's Update is cleared.
        if (WindowType == OperatorWindowType.AMBOperatorView)
        {
            ConfiguredHeader.HeaderPreview = string.Empty;
        }
    }

    /// <summary>
    /// Determines whether the layout config components should be displayed
    /// </summary>
    public void CheckLayoutVisibility()
    {
        // Only MonitorView shows the layout settings; every other type collapses them, even though
        // the field starts as Hidden.
        LayoutConfigVisibility = WindowType == OperatorWindowType.MonitorView ? Visibility.Visible : Visibility.Collapsed;
    }

    #region Private Methods

    /// <summary>
    /// Updates the layout preview to reflect the current settings
    /// </summary>
    private void UpdatePreview()
    {
        // A null ConfiguredLayout falls to the default case and clears the preview.
        switch (ConfiguredLayout)
        {
            case ListMonitorLayout list:
                // For example, a list layout with 4 columns shows "Modules: 4".
                PreviewBottom = $"Modules: {list.Columns.Count}";
                break;
            case ImageMonitorLayout:
                PreviewBottom = "Position: ((X/Y))";
                break;
            case MatrixMonitorLayout:
                PreviewBottom = "Dimensions: (W x H) \nModule Width: (width) \nModule Height: (height)";
                break;
            case BELTEZAMonitorLayout:
                PreviewBottom = "Module rows: (rows) \nModule columns: (columns)";
                break;
            case ClipStateMonitorLayout:
            case ClipStateEmptyTestMonitorLayout:
                PreviewBottom = string.Empty;
                break;
            case DashboardMonitorLayout:
                PreviewBottom = "Dashboard";
                break;
            default:
                PreviewBottom = string.Empty;
                break;
        }
    }

    #endregion

    #endregion
}
