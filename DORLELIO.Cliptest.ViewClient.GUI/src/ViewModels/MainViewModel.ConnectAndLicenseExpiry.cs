/*
 * Connects the view client to its server, shows login error dialogs, logs print errors and ends
 * the session when the license expires. Connect points Communication at the configured host and
 * port, subscribes with the client ID, assembly version and client type, then starts the
 * server-message timer. WatchLicenseExpiry wakes once a minute until the expiry time or until the
 * shared _licenseCancellationTokenSource is cancelled. When the time runs out, or no token source
 * is set, it unsubscribes, marks the client disconnected and closes operator windows.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
  public partial class MainViewModel
  {
    private async void Connect()
    {
      Communication.UseSignalR = true;
      // Inside the XAML designer no server connection is made.
      if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
        return;

      Communication.ServiceUri = Helper.GetHttpUri(ClientSettings.General.LocalSettings.Host, ClientSettings.General.LocalSettings.Port);
      Communication.Subscribe(ClientSettings.General.LocalSettings.ClientID, typeof(MainViewModel).Assembly.GetName().Version.ToString(), ClientType.ViewClient);

      // The timer is started only if it is not already running, so repeated Connect calls leave it
      // as is.
      if (!timerMessagesFromServer.Enabled)
        timerMessagesFromServer.Start();
    }

    private async void ShowAccessDeniedDialog(LoginDialogSources source)
    {
      ConfirmDialogViewModel confirmDialog = new ConfirmDialogViewModel(LocalizeManager.Instance.Text_Login_MessageAccessDenied, false, source, RequestActions.None)
      {
        Title = LocalizeManager.Instance.Text_Login_TitleAccessDenied
      };
      // Unlike the login-failed dialog, this one runs OnAccessDeniedDialogClosed when it closes.
      DialogManager.ShowDialog<ConfirmDialogViewModel>(confirmDialog, MainWindow, OnAccessDeniedDialogClosed, null, DialogSize.Small);
    }

    private async void ShowLoginFailedDialog(LoginDialogSources source)
    {
      ConfirmDialogViewModel confirmDialog = new ConfirmDialogViewModel(LocalizeManager.Instance.Text_Login_MessageLoginFailed, false, source, RequestActions.None)
      {
        Title = LocalizeManager.Instance.Text_Login_TitleLoginFailed
      };
      DialogManager.ShowDialog<ConfirmDialogViewModel>(confirmDialog, MainWindow, null, null, DialogSize.Small);
    }

    private async void PrintErrorMessage(ServerMessage printError)
    {
      Logger.Log(LogLevels.Error, printError.Message, LogDestination.Default);
    }

    private async void WatchLicenseExpiry()
    {
      try
      {
        if (_licenseCancellationTokenSource != null)
        {
          // Expiry is checked only after each one-minute wait, so the disconnect can come up to a
          // minute late.
          while (DateTime.UtcNow < _licenseExpiryTime)
          {
            try
            {
              await Task.Delay(TimeSpan.FromMinutes(1), _licenseCancellationTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
              // A cancellation during the wait releases and clears the shared source and returns
              // without disconnecting.
              _licenseCancellationTokenSource.Dispose();
              _licenseCancellationTokenSource = null;
              return;
            }

            SetLicenseMessage(LicenseMessage);

            // This catches a cancellation that arrives just after the wait has finished.
            if (_licenseCancellationTokenSource.IsCancellationRequested)
            {
              _licenseCancellationTokenSource.Dispose();
              _licenseCancellationTokenSource = null;
              return;
            }
          }
        }

        // Reached once the expiry time has passed, or at once if there is no token source.
        Communication.Unsubscribe();
        IsSubscribed = false;
        CurrentConnectionState = ConnectionState.Disconnected;
        opWindowManager?.CloseOperatorWindows();
      }
      catch (Exception ex)
      {
        // In an async void method, exceptions cannot reach the caller, so they are logged here.
        Logger.Log(LogLevels.Error, ex, LogDestination.Default);
      }
    }
  }
}
