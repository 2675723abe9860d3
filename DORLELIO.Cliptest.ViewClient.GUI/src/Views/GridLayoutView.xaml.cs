/*
 * On first load, passes the grid named Grid to a GridLayoutViewModel data context and has it
 * configure the columns; any other data context is ignored.
 */
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using DORLELIO.Library.WPF.Localization;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    public partial class GridLayoutView : UserControl
    {
        public GridLayoutView()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(UserControl_Loaded);

            
        }
        
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Detached on first run, so columns are configured only once per instance.
            Loaded -= new RoutedEventHandler(UserControl_Loaded);

            if ((DataContext is GridLayoutViewModel) == false)
                return;
            var viewModel = this.DataContext as GridLayoutViewModel;
            // Set before ConfigureColumns, so the view model holds the control when that call
            // runs.
            viewModel.Grid = Grid;

            viewModel.ConfigureColumns();
        }
    }
}
