/*
 * Stops the modules grid from deleting rows itself and passes each delete request to the
 * MasterDataViewModel in the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaction logic for ModulesDataGridView.xaml
    /// </summary>
    public partial class ModulesDataGridView : UserControl
    {

        private void Modules_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            // Cancelling first means the grid never removes the row on its own.
            e.Cancel = true;

            MasterDataViewModel mdvm = this.DataContext as MasterDataViewModel;

            // A DataContext that is null or not a MasterDataViewModel leaves the row in place.
            if (mdvm != null)
            {
                mdvm.Modules_Deleting(sender, e);
                //Code is in the ViewModel
            }
        }
    }
}
