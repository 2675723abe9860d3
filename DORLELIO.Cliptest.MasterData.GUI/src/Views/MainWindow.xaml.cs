/*
 * Hosts the main view model. On load, the window registers itself as the owner for page dialogs,
 * creates and initializes the view model and binds it. It closes itself when the view model asks,
 * and on disposal it detaches that handler and disposes the view model once.
 */
namespace DORLELIO.Cliptest.MasterData.GUI.Views {
    using System;
    using System.Windows;
    using DORLELIO.Cliptest.MasterData.GUI.ViewModels;
    using DORLELIO.Cliptest.Base.GUI.Windows;

    public partial class MainWindow : Window, IDisposable, IDialogWindow {
        private bool disposedValue = false;
        private MainViewModel mainViewModel;

        /// <summary>
        /// Write-only and forwarded to the view model; the value is dropped silently before
        /// Window_Loaded has created the view model or after Dispose has cleared it.
        /// </summary>
        public bool PopupIsShown {
            set {
                if (this.mainViewModel != null) {
                    this.mainViewModel.PopupIsShown = value;
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // The pages' dialogs are shown over this window.
            Base.GUI.ViewModels.PageViewModelBase.MainWindow = this;
            this.mainViewModel = new MainViewModel();
            this.mainViewModel.RequestClose += MainViewModelRequestClose;
            this.mainViewModel.Init(false);
            this.DataContext = this.mainViewModel;
        }

        private void MainViewModelRequestClose(object sender, EventArgs e) {
            this.Close();
        }

        protected virtual void Dispose(bool disposing) {
            if (!this.disposedValue) {
                if (disposing) {
                    if (this.mainViewModel != null) {
                        this.mainViewModel.RequestClose -= MainViewModelRequestClose;
                        this.mainViewModel.Dispose();
                        this.mainViewModel = null;
                    }
                }
                // Set even when disposing is false, so later calls do nothing.
                this.disposedValue = true;
            }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
