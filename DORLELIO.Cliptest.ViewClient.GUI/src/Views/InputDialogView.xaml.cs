/*
 * Moves keyboard focus when the input dialog loads: to the password box if its
 * InputDialogViewModel asks for a password, otherwise to the scan text box.
 */
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// InputDialogView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InputDialogView : UserControl
    {
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InputDialogViewModel? viewModel = this.DataContext as InputDialogViewModel;
            // With a null DataContext or one of another type, neither box gets focus.
            if (viewModel == null)
                return;

            if (viewModel.IsPassword == false)
            {
                TbxScan.Focus();
                return;
            }

            TbxPass.Focus();
        }
    }
}
