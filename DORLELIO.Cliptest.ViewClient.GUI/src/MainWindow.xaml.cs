/*
 * Hosts the main view model and gates application exit behind an operator login. On load it
 * creates MainViewModel, registers itself as the owner window for page dialogs, and subscribes to
 * the model's RequestClose and the static UserLoggedIn events. While exit authorization is
 * enabled, the first close attempt is cancelled and a Level3 startup login begins; a successful
 * startup login sets the logged-in flag and closes again, which this time disposes the view model
 * and unsubscribes both events.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI
{
    #region Using_Directives

    using System;
    using System.Windows;
    using System.ComponentModel;
    using ViewModels;
    using Base.DataTypes.Enums;
    using Base.GUI.Windows;
    using Events;

    #endregion

    /// <summary>
    /// Main Window code-behind
    /// </summary>
    public partial class MainWindow : Window, IDisposable, IDialogWindow
    {
        #region Private_Fields

        private bool _isDisposed;
        private MainViewModel _model;
        private bool _userIsLoggedIn;

        #endregion


        #region Public_Properties

        /// <summary>
        /// Write-only forwarder to the view model, so it may only be set after OnLoaded has created
        /// _model.
        /// </summary>
        public bool PopupIsShown
        {
            set => _model.PopupIsShown = value;
        }
        #endregion


        private async void OnClosing(object sender, CancelEventArgs e)
        {
            // With exit authorization switched off, the flag is set so the code below disposes
            // instead of asking for a login; any failure of the nested Close is swallowed.
            if (_model != null && !_model.ClientSettings.OperatorsSettings.AuthorizeAppExit)
            {
                _userIsLoggedIn = true;

                try
                {
                    Close();
                }
                catch (Exception)
                {
                    // ignore exception and force exit
                }
            }

            if (_model != null && !_userIsLoggedIn)
            {
                // Cancelling keeps the window open until the login raises UserLoggedIn.
                e.Cancel = true;
                _model.StartLoginProcess(OperatorGroups.Level3, LoginDialogSources.Startup);
            }
            else
            {
                Dispose();
            }
        }

        #region Public_Methods

        public MainWindow() => InitializeComponent();

        #endregion

        #region Private_Methods

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The pages' dialogs (logins, about, operators, settings) are shown over this window.
            Base.GUI.ViewModels.PageViewModelBase.MainWindow = this;
            DataContext = _model = new MainViewModel();
            _model.RequestClose += OnRequestClose;
            MainViewModel.UserLoggedIn += OnUserLoggedIn;
        }

        private void OnUserLoggedIn(object sender, AuthenticationEventArgs e)
        {
            // Logins from other dialog sources must not close the application.
            if (e.Source != LoginDialogSources.Startup)
                return;

            _userIsLoggedIn = true;

            try
            {
                Close();
            }
            catch (Exception)
            {
                // ignore exception and force exit
            }
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            Close();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // _model is still null if the window closes before OnLoaded ran.
                    if (_model != null)
                    {
                        _model.RequestClose -= OnRequestClose;
                        _model.Closing();
                        _model.Dispose();
                        _model = null;
                    }

                    // The event is static, so without this it would keep the window alive.
                    MainViewModel.UserLoggedIn -= OnUserLoggedIn;
                }

                // Later Dispose calls do nothing.
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion




    }
}
