/*
 * Hands grid row deletion to the MasterDataViewModel instead of letting the grid delete rows
 * itself.
 */
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;
#pragma warning disable CS1591
public partial class VariantsDataGridView
{
    private void GridView_Deleting(object sender, GridViewDeletingEventArgs e)
    {
        // Cancelled before the type check, so the grid never deletes on its own, even without a
        // MasterDataViewModel.
        e.Cancel = true;

        if (this.DataContext is not ViewModels.MasterDataViewModel vm)
        {
            return;
        }

        vm.Variants_Deleting(sender, e);
    }
}
