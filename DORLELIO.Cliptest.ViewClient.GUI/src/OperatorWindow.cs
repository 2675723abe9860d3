namespace DORLELIO.Cliptest.ViewClient.GUI
{
    #region Using_Directives

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;
    using ViewModels.Operators;
    using Base.GUI.Dialogs;
    using Base.GUI.Windows;

    #endregion

    /// <summary>
    /// Base window used by most operated UI views
    /// </summary>
    public partial class OperatorWindow : Window, IDialogWindow
    {
        #region Private_Fields

        private readonly OperatorWindowViewModelBase _model;

        #endregion

        #region Public_Properties

        public bool PopupIsShown
        {
            set => _model.PopupIsShown = value;
        }
        
        #endregion

        #region Private_Methods

        /// <summary>
        /// Keeps the scan field focused whenever the view model asks, so scanner input is not lost.
        /// </summary>
        private void EnsureFocusChanged(object? sender, EventArgs e)
        {
            tbxScan.Focus();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Operator screens always open maximised.
            WindowState = WindowState.Maximized;
            tbxScan.Focus();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // Unsubscribe from the events so that the view model also can be freed by garbage collection
            if (DataContext is OperatorWindowViewModel model)
            {
                model.RequestClose -= CloseRequested;
                model.Close();
            }

            // Free DataContext allows for garbage collection
            DataContext = null;
        }

        /// <summary>
        /// Unsubscribing first stops a second close request from running this again while the
        /// window closes.
        /// </summary>
        private void CloseRequested(object? sender, EventArgs e)
        {
            try
            {
                if (_model != null)
                {
                    _model.EnsureFocusRequested -= EnsureFocusChanged;
                    _model.RequestClose -= CloseRequested;
                }

                // First, the DialogManager must close all child windows for which the current window is the owner.
                // It is important, as such dialog windows cannot be left open, when we close the current window.
                DialogManager.CloseAllDialogs(this);

                var dispatcher = Application.Current.Dispatcher;
                // Close is marshalled to the application dispatcher, as the request may come from
                // another thread.
                dispatcher?.Invoke(Close);
            }
            catch (Exception)
            {
            }
        }

        private void InitializedWindow(object? sender, EventArgs e)
        {
            // Ignore
        }

        private void WindowDeactivated(object? sender, EventArgs e)
        {
            // Ignore
        }

        private void WindowContentRendered(object? sender, EventArgs e)
        {
            // Ignore
        }


        #endregion
    }
}
