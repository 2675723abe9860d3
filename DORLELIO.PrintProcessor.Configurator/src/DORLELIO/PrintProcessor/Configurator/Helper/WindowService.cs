/*
 * Opens RadWindow-based views owned by the application's main window, with the given view model as
 * DataContext. ShowWindow opens them modeless; ShowPopupWindow opens a modal popup and returns its
 * result.
 */
using DORLELIO.PrintProcessor.Configurator.ViewModels;
using DORLELIO.PrintProcessor.Configurator.ViewModels.RemoteSettings;
using DORLELIO.PrintProcessor.Configurator.Windows;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.Helper
{
    public class WindowService
    {
        public void ShowWindow<T>(ViewModelBase viewModel) where T : RadWindow, new()
        {
            var window = new T
            {
                DataContext = viewModel,
                Owner = System.Windows.Application.Current.MainWindow,              
            };
            // Show returns at once, and the window stays open independently of the caller.
            window.Show();
        }
            
        private void ShowDialog<T>(ViewModelBase viewModel) where T : RadWindow, new()
        {
            var window = new T
            {
                DataContext = viewModel,
                Owner = System.Windows.Application.Current.MainWindow
            };
            window.ShowDialog();
        }

        public bool? ShowPopupWindow(ViewModelBase viewModel)
        {
            var popup = new PopupWindow { DataContext = viewModel, Owner = System.Windows.Application.Current.MainWindow };

            // These view models close the popup themselves through RadWindowDialogCloser, so they
            // get a reference to it before it opens.
            if (viewModel is RemoteSettingsViewModel vm) vm.Window = popup;

            if (viewModel is CheckFurtherViewModel cfViewModel) cfViewModel.Window = popup;

            // Blocks until the popup closes; the result is whatever the view model set, for
            // example true after a successful connect or false from its close command.
            popup.ShowDialog();
            return popup.DialogResult;
        }
    }
}
