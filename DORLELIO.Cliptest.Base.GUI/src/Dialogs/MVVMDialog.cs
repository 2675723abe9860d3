/*
 * Shows a page view model as the content of a MahApps Metro dialog and hides the dialog when the
 * view model raises RequestClose.
 */
using MahApps.Metro;
using MahApps.Metro.Controls.Dialogs;
using System;

namespace DORLELIO.Cliptest.Base.GUI.Dialogs
{
    public class MVVMDialog : BaseMetroDialog
    {

        /// <summary>
        /// Needed later to find and hide this dialog.
        /// </summary>
        private MahApps.Metro.Controls.MetroWindow _metroWindow;

        public Base.GUI.MvvmLib.ViewModels.PageViewModelBase ViewModel{get;set;}

        public MVVMDialog(Base.GUI.MvvmLib.ViewModels.PageViewModelBase viewModel,MahApps.Metro.Controls.MetroWindow metroWindow)
        {
            this.ViewModel = viewModel;

            this.ViewModel.RequestClose += ViewModel_RequestClose;

            this.Content = this.ViewModel;

            this._metroWindow = metroWindow;
        }

        private async void ViewModel_RequestClose(object sender, EventArgs e)
        {
            // Unsubscribing first means a repeated RequestClose during the awaits below does
            // nothing.
            this.ViewModel.RequestClose -= ViewModel_RequestClose;

            // Closes this dialog, even if another dialog
            // was shown over it.
            var dialog = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this._metroWindow);
            // Null means no dialog is open on the window, so nothing is hidden.
            if (dialog != null)
            {
                await DialogManager.HideMetroDialogAsync(this._metroWindow, this);
            }
      
        }
      

    }


}
