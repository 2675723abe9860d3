/*
 * Cancels the grid's own row deletion and passes the delete request to the MasterDataViewModel in
 * the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaction logic for KSKDataGridView.xaml
    /// </summary>
    public partial class KSKDataGridView : UserControl
    {
        private void KSKs_Delete(object sender, GridViewDeletingEventArgs e)
        {
            // This is set first so the grid never removes the row by itself.
            e.Cancel = true;

            MasterDataViewModel mvm = this.DataContext as MasterDataViewModel;

            // With a null or differently typed DataContext, nothing is deleted and the row
            // remains.
            if (mvm != null)
            {
                mvm.KSKTypes_Deleting(sender, e);
                //Code is in the ViewModel
            }
        }
    }
}
