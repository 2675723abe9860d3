/*
 * Cancels the grid's own row deletion and passes the delete request to the MasterDataViewModel
 * held in the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaction logic for ClipsToTestGridView.xaml
    /// </summary>
    public partial class ClipsToTestGridView : UserControl
    {
        private void ClipsToTest_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            // Cancelling first stops the grid from removing the row itself, so removal is left to
            // the view model.
            e.Cancel = true;

            MasterDataViewModel mvm = this.DataContext as MasterDataViewModel;

            // If the DataContext is null or another type, the delete is simply dropped and the row
            // stays.
            if (mvm != null)
            {
                mvm.ClipsToTest_Deleting(sender, e);

                //Code is in the ViewModel
            }
        }
    }
}
