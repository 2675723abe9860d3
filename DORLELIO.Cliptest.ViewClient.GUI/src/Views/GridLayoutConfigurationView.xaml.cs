/*
 * Code-behind that, on the control's first load, hands its Preview element to a
 * GridLayoutConfigurationViewModel data context and then has it apply the filter preview and
 * re-sort columns and data; any other data context is ignored.
 */
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    public partial class GridLayoutConfigurationView : UserControl
    {


        public GridLayoutConfigurationView()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(UserControl_Loaded);



        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooked at once so this wiring runs only on the first Loaded, even if the control
            // is unloaded and loaded again.
            Loaded -= new RoutedEventHandler(UserControl_Loaded);

            if ((DataContext is GridLayoutConfigurationViewModel) == false)
                return;
            var viewModel = this.DataContext as GridLayoutConfigurationViewModel;
           
            // Assigned first, so the view model already holds the element when the calls below
            // run.
            viewModel.Preview = Preview;
            viewModel.ApplyFilterPreview();
            viewModel.SortColumns(); // Due to telerik bug we need to sort the columns again
            viewModel.SortData(); // Refresh that
        }
    }
}
