/*
 * Edit-mode command handlers for the dashboard operator window: toggling edit mode and the title
 * bar, opening control configuration, tidying splitters and placing the logo. BeautifySplitters
 * reads the current layout XML from GetDashboardSettings and collects three groups of docking
 * elements. It passes each group to BeautifySplitter with one sensitivity, then applies the edited
 * XML through RestoreLayout. Exceptions in the splitter and logo handlers are logged to file
 * instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class DashboardOperatorWindowViewModel : OperatorWindowViewModelBase
{
    /// <summary>
    /// Public for binding, while only this class can swap the command instance.
    /// </summary>
    public ICommand ToggleWindowTitleBarContextCommand
    {
        get => _toggleWindowTitleBarContextCommand;
        private set => _toggleWindowTitleBarContextCommand = value;
    }

    public ICommand ConfigureControlContextCommand
    {
        get => _configureControlContextCommand;
        private set => _configureControlContextCommand = value;
    }

    public ICommand BeautifySplittersCommand
    {
        get => _beautifySplittersCommand;
        private set => _beautifySplittersCommand = value;
    }

    public ICommand LogoPositionCommand
    {
        get => _logoPositionCommand;
        private set => _logoPositionCommand = value;
    }

    /// <summary>
    /// The three flags are flipped separately, so they stay in step only if they start in step.
    /// IsEditable is flipped before the check below, which therefore sees the new state: leaving
    /// edit mode starts the screen saver and entering it aborts the screen saver.
    /// </summary>
    private void ToggleEditMode(object b)
    {   
        PaneHeaderVisible = !PaneHeaderVisible;

        SplittersEnabled = !SplittersEnabled;

        IsEditable = !IsEditable;
        
        if (!IsEditable) ScreenSaverStart();
        else AbortScreenSaver();
    }
    
    private void ToggleWindowTitleBar(object b)
    {
        WindowTitleBarEnabled = !WindowTitleBarEnabled;
    }
    
    private void ConfigureControl(object b)
    {
        CustomizeDashboard();
    }
    
    /// <summary>
    /// Returns false when there is no dashboard control or it has no ConfigurationModel; the
    /// null-conditional keeps a missing control from throwing.
    /// </summary>
    private bool CanConfigureControl(object b)
    {
        return _dashboardControl?.ConfigurationModel != null;
    }
    
    private void BeautifySplitters(object b)
    {
        var swSaveSettings = new Stopwatch();

        try
        {
            swSaveSettings.Start();

            // Medium is used whenever the parameter is not a BeautifySplitterSensitivity, for
            // example null or a string from XAML.
            var newSplitterSensitivity = BeautifySplitterSensitivity.Medium;

            if (b is BeautifySplitterSensitivity) newSplitterSensitivity = (BeautifySplitterSensitivity)b;
        
            Logger.Log(LogLevels.Debug, $"{Localize.Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter} - Using Splitter Sensitivity of {newSplitterSensitivity}", LogDestination.File);

            var dashboardLayoutSettings = GetDashboardSettings();
            // XElement.Parse throws on malformed settings; the catch then logs it and the layout
            // is left unchanged.
            var dashboardElement = XElement.Parse(dashboardLayoutSettings.DashboardSettings);

            Logger.Log(LogLevels.Debug, $"{Localize.Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter} - DashboardSettings = {dashboardElement}", LogDestination.File);

            // LocalName ignores the namespace, so panes match by name suffix whatever namespace
            // they carry.
            List<XElement> dockAreaDockingPanes = dashboardElement.DescendantsAndSelf()
                .Where(d => d.Name.LocalName.EndsWith("DockAreaDockingPane")).ToList();
            // Only panes with at least one child element are kept; empty panes are not passed on.
            List<XElement> dashboards = dockAreaDockingPanes.Where(d => d.Nodes().Any(n => n is XElement)).ToList();

            // ToList materializes the query before AddRange, since adding to the list while lazily
            // enumerating that same list would throw. Elements("DockAreaDockingPane") matches the
            // exact name in no namespace, unlike the suffix filter above.
            dashboards.AddRange(
                dashboards
                    .Elements("DockAreaDockingPane")
                    .Elements()
                .ToList());

            Logger.Log(LogLevels.Debug, $"{Localize.Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter} - Found {dashboards.Count} Dashboard Element(s)", LogDestination.File);
            
            BeautifySplitter(dashboards, newSplitterSensitivity);

            // This filters all descendants whose local name ends with DockContainerPane.
            List<XElement> containerPaneElements = dashboardElement.DescendantsAndSelf()
                .Where(d => d.Name.LocalName.EndsWith("DockContainerPane")).ToList();
            // Same pattern as for the dashboards: the containers plus the children of their direct
            // DockAreaDockingPane child elements.
            containerPaneElements.AddRange(
                containerPaneElements
                    .Elements("DockAreaDockingPane")
                    .Elements()
                .ToList());
            Logger.Log(LogLevels.Debug, $"{Localize.Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter} - Found {containerPaneElements.Count} Container Element(s)", LogDestination.File);
            BeautifySplitter(containerPaneElements, newSplitterSensitivity);

            // Only the grandchildren under DockAreaDockingPane children of splitter containers are
            // collected; the containers themselves are not passed.
            List<XElement> splitterDockContainers = dashboardElement.DescendantsAndSelf()
                .Where(d => d.Name.LocalName.EndsWith("DockAreaDockSplitterContainer"))
                .Elements("DockAreaDockingPane").Elements().ToList();
            Logger.Log(LogLevels.Debug, $"{Localize.Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter} - Found {splitterDockContainers.Count} Splitter Element(s)", LogDestination.File);
            BeautifySplitter(splitterDockContainers, newSplitterSensitivity);

            Logger.Log(LogLevels.Debug, $"{Localize.Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter} - Updated {dashboardElement}", LogDestination.File);

            // The edited XML is applied only if every earlier step succeeded.
            RestoreLayout(dashboardElement.ToString());
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Error, exception, LogDestination.File);
        }
        finally
        {
            // Stopping in finally lets the elapsed time be logged even after a failure.
            swSaveSettings.Stop();
            Logger.Log(LogLevels.Debug, $"{Localize.Trbpn_Action_OperatorWindow_DashboardSetting_BeautifySplitter} - Completed in {swSaveSettings.Elapsed}", LogDestination.File);
        }
    }

    private void ChangeLogoPosition(object b)
    {
        try
        {
            // An undefined value returns without touching the alignment. A null parameter or a
            // value of a different type makes IsDefined throw, and the catch logs it.
            if (!Enum.IsDefined(typeof(DashboardLogoPosition), b)) return;

            var logoPosition = (DashboardLogoPosition)b;

            switch (logoPosition)
            {
                case DashboardLogoPosition.CenterCenter:
                    VerticalLogoAlignment = VerticalAlignment.Center;
                    HorizontalLogoAlignment = HorizontalAlignment.Center;
                    break;

                case DashboardLogoPosition.TopLeft:
                    VerticalLogoAlignment = VerticalAlignment.Top;
                    HorizontalLogoAlignment = HorizontalAlignment.Left;
                    break;

                case DashboardLogoPosition.BottomLeft:
                    VerticalLogoAlignment = VerticalAlignment.Bottom;
                    HorizontalLogoAlignment = HorizontalAlignment.Left;
                    break;

                case DashboardLogoPosition.TopRight:
                    VerticalLogoAlignment = VerticalAlignment.Top;
                    HorizontalLogoAlignment = HorizontalAlignment.Right;
                    break;

                case DashboardLogoPosition.BottomRight:
                    VerticalLogoAlignment = VerticalAlignment.Bottom;
                    HorizontalLogoAlignment = HorizontalAlignment.Right;
                    break;

                // Reached only by defined members not listed above, which fall back to the same
                // centered placement as CenterCenter.
                default:
                    VerticalLogoAlignment = VerticalAlignment.Center;
                    HorizontalLogoAlignment = HorizontalAlignment.Center;
                    break;
            }
        }
        catch (Exception exception)
        {
            Logger.Log(LogLevels.Error, exception, LogDestination.File);
        }
    }
}
