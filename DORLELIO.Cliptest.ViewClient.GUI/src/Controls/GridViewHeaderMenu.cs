/*
 * Adds a right-click menu to the column header of a Telerik RadGridView once the attached
 * IsEnabled property is set to true on it. Each time the menu opens it is rebuilt with a toggle
 * for the grid's group panel, a submenu of checkable entries bound two-way to each column's
 * visibility, and submenus for saving, discarding and loading default column settings. Those
 * entries run the instance commands, whose handlers raise static events carrying the grid and a
 * flag for whether all views are meant. The static IsFilteringAllowed switch is read at every
 * opening and applies to every grid at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;

namespace DORLELIO.Cliptest.ViewClient.GUI.Controls;

public partial class GridViewHeaderMenu
{
    /// <summary>
    /// The grid this menu instance serves; every command handler passes it in the event args so
    /// listeners know which grid made the request.
    /// </summary>
    private readonly RadGridView radGridView;
    /// <summary>
    /// Attached property set on a RadGridView; its change callback is what creates the menu and
    /// hooks it to the grid.
    /// </summary>
    public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(GridViewHeaderMenu), new(new PropertyChangedCallback(OnEnabledChanged)));

    public static void SetIsEnabled(DependencyObject dependencyObject, bool enabled) => dependencyObject.SetValue(IsEnabledProperty, enabled);

    public static bool GetIsEnabled(DependencyObject dependencyObject) => (bool)dependencyObject.GetValue(IsEnabledProperty);

    /// <summary>
    /// Only a change to true on a RadGridView acts; other targets and a false value are ignored.
    /// Each such change builds a new instance, which stays reachable through the Opened handler
    /// that the context menu holds.
    /// </summary>
    private static void OnEnabledChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        RadGridView gridView = dependencyObject as RadGridView;
        if (gridView == null) return;

        if ((bool)e.NewValue)
        {
            GridViewHeaderMenu menu = new GridViewHeaderMenu(gridView);
            menu.CreateGridViewMenu();
        }
    }

    /// <summary>
    /// Value indicating if the header context menu will be visible.
    /// </summary>
    public static bool IsFilteringAllowed { get; set; } = false;
    
    
    public ICommand SaveChangesCommand { get; private set; }
    
    /// <summary>
    /// The second argument false limits the request to this grid; the All variants below pass true
    /// instead.
    /// </summary>
    private void OnSaveChangesCommand(object obj)
    {
        // Called when the save column changes option has been selected for the current table view.
        OnSaveChangesRequested(new RadGridViewActionsEventArgs(radGridView, false));
    }

    
    public ICommand SaveChangesAllCommand { get; private set; }

    private void OnSaveChangesAllCommand(object obj)
    {
        // Called when the save column changes option has been selected for all table views.
        OnSaveChangesRequested(new RadGridViewActionsEventArgs(radGridView, true));
    }
    
    
    public ICommand DiscardChangesCommand { get; private set; }

    private void OnDiscardChangesCommand(object obj)
    {
        // Called when the discard column changes option has been selected for the current table view.
        OnDiscardChangesRequested(new RadGridViewActionsEventArgs(radGridView, false));
    }
    
    
    public ICommand DiscardChangesAllCommand { get; private set; }

    private void OnDiscardChangesAllCommand(object obj)
    {
        // Called when the discard column changes option has been selected for all table views.
        OnDiscardChangesRequested(new RadGridViewActionsEventArgs(radGridView, true));
    }
    
    
    public ICommand LoadDefaultsCommand { get; private set; }

    private void OnLoadDefaultsCommand(object obj)
    {
        // Called when the load default column order option has been selected for the current table view.
        OnLoadDefaultsRequested(new RadGridViewActionsEventArgs(radGridView, false));
    }
    
    
    public ICommand LoadDefaultsAllCommand { get; private set; }

    private void OnLoadDefaultsAllCommand(object obj)
    {
        // Called when the load default column order option has been selected for all table views.
        OnLoadDefaultsRequested(new RadGridViewActionsEventArgs(radGridView, true));
    }
    
    
    public ICommand ApplyToAllViewsCommand { get; private set; }

    
    /// <summary>
    /// Static and raised with a null sender, so one subscription serves every grid; handlers must
    /// take the grid from the event args.
    /// </summary>
    public static event EventHandler<RadGridViewActionsEventArgs> SaveChangesRequested;
    private static void OnSaveChangesRequested(RadGridViewActionsEventArgs e)
    {
        SaveChangesRequested?.Invoke(null, e);
    }
    
    
    public static event EventHandler<RadGridViewActionsEventArgs> DiscardChangesRequested;
    private static void OnDiscardChangesRequested(RadGridViewActionsEventArgs e)
    {
        DiscardChangesRequested?.Invoke(null, e);
    }
    
    
    public static event EventHandler<RadGridViewActionsEventArgs> LoadDefaultsRequested;
    private static void OnLoadDefaultsRequested(RadGridViewActionsEventArgs e)
    {
        LoadDefaultsRequested?.Invoke(null, e);
    }
    
    
    public static event EventHandler<RadGridViewActionsEventArgs> ApplyToAllViewsRequested;
    private static void OnApplyToAllViewsRequested(RadGridViewActionsEventArgs e)
    {
        ApplyToAllViewsRequested?.Invoke(null, e);
    }
    
    
    /// <summary>
    /// Copies the grid's theme onto the menu so it matches the grid. No items are added here; they
    /// are built each time the menu opens.
    /// </summary>
    private void CreateGridViewMenu()
    {
        // Attach context menu to gridview header.
        if (this.radGridView == null) return;
        
        RadContextMenu contextMenu = new RadContextMenu();
        StyleManager.SetTheme(contextMenu, StyleManager.GetTheme(this.radGridView));
        contextMenu.Opened += ContextMenu_OnOpened;
        RadContextMenu.SetContextMenu(this.radGridView, contextMenu);
    }
    
    
    /// <summary>
    /// Runs on every opening, so the items always reflect the grid's current columns.
    /// </summary>
    private void ContextMenu_OnOpened(object sender, RoutedEventArgs e) 
    { 
        RadContextMenu radContextMenu = (RadContextMenu)sender; 

        // Read on each opening, so changing the static switch takes effect at the next right click
        // on any grid. When it is false the menu is hidden and the method returns before building
        // any items.
        if (IsFilteringAllowed == true)
        {
            radContextMenu.Visibility = Visibility.Visible;
        }
        else
        {
            radContextMenu.Visibility = Visibility.Collapsed;
            return;
        }

        // Finds the header cell under the mouse; a click on rows or elsewhere gives null, and the
        // menu is closed at once.
        GridViewHeaderCell clickedItem = radContextMenu.GetClickedElement<GridViewHeaderCell>();

        // The menu is only available when right clicking on the header
        if (clickedItem == null)
        {
            radContextMenu.IsOpen = false;
            return;
        }

        // Remove the items of a previous opening
        radContextMenu.Items.Clear();

        RadMenuItem submenu;

        submenu = new RadMenuItem();
        submenu.Header = Resources.GridViewMenuShowGroupPanel;
        
        submenu.IsCheckable = true;
        // Only an initial value; the binding set below replaces it with the grid's ShowGroupPanel,
        // and TwoWay mode lets checking the item show or hide the panel.
        submenu.IsChecked = true;
        Binding showGroupPanelBinding = new Binding("ShowGroupPanel");
        showGroupPanelBinding.Mode = BindingMode.TwoWay;
        showGroupPanelBinding.Source = this.radGridView;
        submenu.SetBinding(RadMenuItem.IsCheckedProperty, showGroupPanelBinding);
        
        radContextMenu.Items.Add(submenu);

        
        submenu = new RadMenuItem();
        submenu.Header = Resources.GridViewMenuFilter;
        radContextMenu.Items.Add(submenu);

        // Adds one checkable entry per column in the grid's current column order, bound two-way to
        // IsVisible, so unchecking an entry hides its column and a column hidden by other means
        // shows as unchecked. For example, four columns, one of them the clip simulation column,
        // yield three entries.
        foreach (GridViewColumn column in this.radGridView.Columns)
        {
            // The visibility of this column cannot be changed from the menu
            if (column.UniqueName == ListLayoutEntryViewModel.ClipSimulationUniqueName)
            {
                continue;
            }
            
            RadMenuItem item = new RadMenuItem();
            item.Header = column.Header;
            item.IsCheckable = true;
            item.IsChecked = true;
            Binding binding = new Binding("IsVisible");
            binding.Mode = BindingMode.TwoWay;
            binding.Source = column;
            item.SetBinding(RadMenuItem.IsCheckedProperty, binding);
            submenu.Items.Add(item);
        }
        

        submenu = new RadMenuItem();
        submenu.Header = Resources.GridViewMenuSaveChanges;
            
        // The save, discard and load-defaults submenus each offer the same two choices: the
        // all-views entry sends a request with the all flag true, and the current-view entry sends
        // one with it false.
        submenu.Items.Add(new RadMenuItem { Header = Resources.GridViewMenuAllViews, Command = SaveChangesAllCommand });
        
        submenu.Items.Add(new RadMenuItem { Header = Resources.GridViewMenuCurrentView, Command = SaveChangesCommand });
        
        radContextMenu.Items.Add(submenu);
        

        submenu = new RadMenuItem();
        submenu.Header = Resources.GridViewMenuDiscardChanges;
        
        submenu.Items.Add(new RadMenuItem { Header = Resources.GridViewMenuAllViews, Command = this.DiscardChangesAllCommand });
        
        submenu.Items.Add(new RadMenuItem { Header = Resources.GridViewMenuCurrentView, Command = this.DiscardChangesCommand });
        
        radContextMenu.Items.Add(submenu);


        // Unlike the save and discard parents, this parent item also carries the current-view
        // command.
        submenu = new RadMenuItem();
        submenu.Header = Resources.GridViewMenuLoadDefaults;
        submenu.Command = this.LoadDefaultsCommand;

        submenu.Items.Add(new RadMenuItem
            { Header = Resources.GridViewMenuAllViews, Command = this.LoadDefaultsAllCommand });
        
        submenu.Items.Add(new RadMenuItem
            { Header = Resources.GridViewMenuCurrentView, Command = this.LoadDefaultsCommand });
            
        radContextMenu.Items.Add(submenu);
    }
}
