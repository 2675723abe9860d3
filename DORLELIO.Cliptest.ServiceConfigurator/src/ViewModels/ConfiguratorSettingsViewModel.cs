/*
 * Backs a settings page for the service configurator. It holds host, port, notification,
 * authorization and password values as change-notifying properties, runs a connection test against
 * Host and Port, and writes the edited values back into an AppConfigServiceConfigurator when the
 * page is saved. The connection test drives three flags (TestConnectionInProgress, TestSucceeded,
 * TestFailed) plus the Error text, which together give the view its status. Saving and discarding
 * both end by raising CloseRequested, so the hosting view decides how the page closes. The
 * password is edited in a separate dialog, and that dialog's result is copied back into Password.
 */
namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    using System.Security;
    using System.Windows.Input;
    using Base.DataTypes.Configs.ServiceConfigurator;
    using Base.DataTypes.Enums;
    using Base.GUI.Dialogs;
    using Base.GUI.Enums;
    using Base.GUI.ViewModels;
    using DataAccess;
    using DORLELIO.Cliptest.Base.Misc;
    using Velverel.ServiceConfigurator.Dialogs.ChangePassword.ViewModels;

    /// <summary>
    /// Defines the <see cref="ConfiguratorSettingsViewModel" />
    /// </summary>
    public partial class ConfiguratorSettingsViewModel
        : PageViewModelBase
    {
        /// <summary>
        /// ExecuteSaveChangesCommand copies the page values into this configuration object and then
        /// calls Save on it. It must be assigned before saving runs, because the save path uses it
        /// without a null check.
        /// </summary>
        private AppConfigServiceConfigurator appConfigServiceConfigurator;
        private string password;
        private string host;
        private int port;
        private bool enableServiceNotification;
        private bool enableAuthorization;
        /// <summary>
        /// TestSucceeded and TestFailed are separate flags so the view can show a neutral state:
        /// both are false before any test and while a test is running.
        /// </summary>
        private bool testSucceeded;
        private bool testFailed;
        private string error;
        private bool testConnectionInProgress;
        private bool isAuthorized;
        private ICommand testConnectionCommand;
        private ICommand discoverCommand;
        private ICommand saveChangesCommand;
        private ICommand discardChangesCommand;
        private ICommand changePasswordCommand;

        /// <summary>
        /// Defines the CloseRequested
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Gets or sets a value indicating whether Password
        /// </summary>
        public string Password
        {
            get => password;
            set
            {
                // Assigning the current value raises no PropertyChanged, so bindings only hear
                // real changes. String comparison here is by value, and the same guard repeats in
                // every setter below.
                if (value == password)
                {
                    return;
                }

                password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Host
        /// </summary>
        public string Host
        {
            get => host;
            set
            {
                if (value == host)
                {
                    return;
                }

                host = value;
                RaisePropertyChanged(nameof(Host));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Port
        /// </summary>
        public int Port
        {
            get => port;
            set
            {
                if (value == port)
                {
                    return;
                }

                port = value;
                RaisePropertyChanged(nameof(Port));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether EnableServiceNotification
        /// </summary>
        public bool EnableServiceNotification
        {
            get => enableServiceNotification;
            set
            {
                if (value == enableServiceNotification)
                {
                    return;
                }

                enableServiceNotification = value;
                RaisePropertyChanged(nameof(EnableServiceNotification));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether EnableAuthorization
        /// </summary>
        public bool EnableAuthorization
        {
            get => enableAuthorization;
            set
            {
                if (value == enableAuthorization)
                {
                    return;
                }

                enableAuthorization = value;
                RaisePropertyChanged(nameof(EnableAuthorization));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether TestSucceeded
        /// </summary>
        public bool TestSucceeded
        {
            get => testSucceeded;
            set
            {
                if (value == testSucceeded)
                {
                    return;
                }

                testSucceeded = value;
                RaisePropertyChanged(nameof(TestSucceeded));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether TestFailed
        /// </summary>
        public bool TestFailed
        {
            get => testFailed;
            set
            {
                if (value == testFailed)
                {
                    return;
                }

                testFailed = value;
                RaisePropertyChanged(nameof(TestFailed));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Error
        /// </summary>
        public string Error
        {
            get => error;
            set
            {
                if (value == error)
                {
                    return;
                }

                error = value;
                RaisePropertyChanged(nameof(Error));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether TestConnectionInProgress
        /// </summary>
        public bool TestConnectionInProgress
        {
            get => testConnectionInProgress;
            set
            {
                if (value == testConnectionInProgress)
                {
                    return;
                }

                testConnectionInProgress = value;
                RaisePropertyChanged(nameof(TestConnectionInProgress));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsAuthorized
        /// </summary>
        public bool IsAuthorized
        {
            get => isAuthorized;
            set
            {
                if (value == isAuthorized)
                {
                    return;
                }

                isAuthorized = value;
                RaisePropertyChanged(nameof(IsAuthorized));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand"/>.
        /// </summary>
        public ICommand TestConnectionCommand
        {
            get => testConnectionCommand;
            private set => testConnectionCommand = value;
        }
        /// <summary>
        /// Errors from the awaited ping are handled inside TestConnection. This catch covers what
        /// is thrown while the test is being started, and it reports the message through Error.
        /// </summary>
        private async void ExecuteTestConnectionCommand(object obj)
        {
            try
            {
                TestConnection();
            }
            catch (Exception exception)
            {
                TestSucceeded = false;
                Error = exception.Message;
                Logger.Log(LogLevels.Error, exception, LogDestination.All);
            }
        }
        private bool CanExecuteTestConnectionCommand(object obj)
        {
            // The test command is enabled only when Host is neither null nor empty. Port is not
            // checked, so a value of 0 is passed to the test unchanged.
            return !string.IsNullOrEmpty(Host);
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand"/>.
        /// </summary>
        public ICommand DiscoverCommand
        {
            get => discoverCommand;
            private set => discoverCommand = value;
        }
        private async void ExecuteDiscoverCommand(object obj)
        {
        }
        private bool CanExecuteDiscoverCommand(object obj)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand"/>.
        /// </summary>
        public ICommand SaveChangesCommand
        {
            get => saveChangesCommand;
            private set => saveChangesCommand = value;
        }
        /// <summary>
        /// Copies the five edited values into the configuration object, persists them with Save,
        /// and then closes the page. Values are copied only here, so closing through discard leaves
        /// the configuration object unchanged.
        /// </summary>
        private void ExecuteSaveChangesCommand(object obj)
        {
            appConfigServiceConfigurator.Host = Host;
            appConfigServiceConfigurator.Port = Port;
            appConfigServiceConfigurator.EnableServiceNotification = EnableServiceNotification;
            appConfigServiceConfigurator.EnableAuthorization = EnableAuthorization;
            appConfigServiceConfigurator.Password = Password;
            appConfigServiceConfigurator.Save();
            OnCloseRequested();
        }
        private bool CanExecuteSaveChangesCommand(object obj)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand"/>.
        /// </summary>
        public ICommand DiscardChangesCommand
        {
            get => discardChangesCommand;
            private set => discardChangesCommand = value;
        }
        /// <summary>
        /// Closes without writing anything back. The edited property values stay on this view model
        /// and never reach appConfigServiceConfigurator.
        /// </summary>
        private void ExecuteDiscardChangesCommand(object obj)
        {
            OnCloseRequested();
        }
        private bool CanExecuteDiscardChangesCommand(object obj)
        {
            return true;
        }

        /// <summary>
        /// Gets or sets the <see cref="ICommand"/>.
        /// </summary>
        public ICommand ChangePasswordCommand
        {
            get => changePasswordCommand;
            private set => changePasswordCommand = value;
        }
        private async void ExecuteChangePasswordCommand(object obj)
        {
            // Opens the change-password dialog in small size over MainWindow. UpdateOldPassword is
            // passed as a delegate that takes the dialog's view model, and null is passed for the
            // remaining argument.
            DialogManager.ShowDialog<ChangePasswordViewModel>(new ChangePasswordViewModel(), MainWindow, UpdateOldPassword, null, DialogSize.Small);
        }
        private bool CanExecuteChangePasswordCommand(object obj)
        {
            return true;
        }

        private void OnCloseRequested()
        {
            // The null-conditional invoke makes raising the event a no-op when nothing is
            // subscribed. The sender is this page and no event data is carried.
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears both outcome flags and shows a progress message before the await, so the view
        /// never shows a stale result during a test. Example: after a failed run TestFailed is
        /// true; starting a new run sets it to false until the ping returns.
        /// </summary>
        private async void TestConnection()
        {
            TestSucceeded = false;
            TestFailed = false;
            TestConnectionInProgress = true;
            Error = "Trying to ping the host...";
            bool result;
            try
            {
                // The returned Boolean selects between the success branch and the not-configured
                // branch below. An exception skips both branches.
                result = await Communication.TestConnection(Host, Port);
            }
            catch (Exception exception)
            {
                // On exception, the in-progress flag is cleared and TestFailed is set. The message
                // is then shown in Error and logged to all destinations, and return skips the
                // result handling.
                TestConnectionInProgress = false;
                TestSucceeded = false;
                TestFailed = true;
                Error = exception.Message;
                Logger.Log(LogLevels.Error, exception, LogDestination.All);
                return;
            }
            // Cleared before the branch so that both outcomes end with the progress indicator off.
            TestConnectionInProgress = false;
            if (result)
            {
                TestFailed = false;
                TestSucceeded = true;
                // Error is emptied on success, which replaces the progress message set at the
                // start.
                Error = string.Empty;
            }
            else
            {
                TestSucceeded = false;
                TestFailed = true;
                // Example: Host "srv" and Port 8080 produce the text "The host srv:8080 is not
                // configured for remote monitoring."
                Error = $"The host {Host}:{Port} is not configured for remote monitoring.";
            }
        }

        /// <summary>
        /// Copies the dialog's PasswordConfirmation value into Password, which raises
        /// PropertyChanged if the value differs. The new password reaches the configuration only
        /// when the page is later saved.
        /// </summary>
        private void UpdateOldPassword(Velverel.ServiceConfigurator.Dialogs.ChangePassword.ViewModels.ChangePasswordViewModel obj)
        {
            Password = obj.PasswordConfirmation;
        }
    }
}
