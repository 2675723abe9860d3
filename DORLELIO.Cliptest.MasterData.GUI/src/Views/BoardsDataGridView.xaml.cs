/*
 * Code-behind for the boards grid view: it forwards the grid's row-deletion event to the
 * MasterDataViewModel found in DataContext, so that view model decides how the deletion proceeds.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

using DORLELIO.Cliptest.MasterData.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
	/// <summary>
	/// Interaktionslogik für BoardsDataGridView.xaml
	/// </summary>
	public partial class BoardsDataGridView : UserControl
    {
	    public BoardsDataGridView()
        {
            this.InitializeComponent();
        }
        private void RadGridView_CurrentCellChanging(object sender, RadRoutedEventArgs e)
		{
		}
		private void BoardsGridView_Deleting(object sender, GridViewDeletingEventArgs e)
		{
			var vm = this.DataContext as MasterDataViewModel;
			if (vm is not null)
			{
				vm.Boards_Deleting(sender, e);
			}
			else
			{
				// With no such view model nothing can handle the deletion, so it is cancelled.
				e.Cancel = true;
			}
        }
	}
}
