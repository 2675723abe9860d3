/*
 * Routes messages from the service connection to the main view model's handlers.
 * ClientDataReceived switches on the process action of data the server sends, deserializing the
 * payload into the type each handler expects. ExceptionOccured reacts to failed requests, and
 * DataExchangeOccurred reacts to completed ones. Both of these check the AbortRequestSent flag for
 * HostExit and clear it if it is set. CensusList is handled by the same method whether it arrives
 * as pushed data or as an exchange result.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel : PageViewModelBase
    {
        /// <summary>
        /// The whole body sits inside one try block, so a failed deserialization or a throwing
        /// handler is logged at Error instead of escaping an async void method. Actions not listed
        /// in the switch are ignored.
        /// </summary>
        private async void ClientDataReceived(object sender, ClientCallbackEventArgs e)
        {
            try
            {
                var action = e.DataContainer.ProcessAction;
                switch (action)
                {
                    case ProcessActions.AppHostReset:
                        HandleAppHostExit();
                        break;
                    case ProcessActions.CredentialsVerification:
                        // Each case deserializes DataContainer.Data into its own message type, so
                        // the payload's shape depends on the action.
                        HandleUserCredentials(Helper.Deserialize<UserInteractionMessage>(e.DataContainer.Data));
                        break;
                    case ProcessActions.CensusList:
                        HandleCensusList(e.DataContainer);
                        break;
                    case ProcessActions.Notification:
                        HandleClientNotification(e.DataContainer);
                        break;
                    case ProcessActions.UpdateNextScan:
                        NextScanViewModel.UpdateNextScan(e?.DataContainer);
                        break;
                    case ProcessActions.SetAddress:
                        HandleAddressChange(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                    case ProcessActions.ChangeServiceUri:
                        // An empty or non-numeric PortText returns from the whole handler, which
                        // leaves the saved settings and the service URI unchanged.
                        if (string.IsNullOrEmpty(PortText))
                        {
                            return;
                        }

                        if (!int.TryParse(PortText, out var portValue))
                        {
                            return;
                        }

                        var serviceUri = new Uri(Communication.ServiceUri);
                        ClientSettings.General.LocalSettings.Host = serviceUri.Host;
                        ClientSettings.General.LocalSettings.Port = portValue;
                        // Settings are saved before the new URI is built. If saving throws,
                        // Communication.ServiceUri keeps its old value.
                        ClientSettings.General.SaveSettings();

                        // The new URI is built from the stored settings rather than from the
                        // parsed values, so it matches what was just saved.
                        string newServiceUri = Helper.GetHttpUri(ClientSettings.General.LocalSettings.Host, ClientSettings.General.LocalSettings.Port);
                        Communication.ServiceUri = newServiceUri;
                        // PortText is cleared once the port is applied, and the displayed address
                        // is refreshed from the new URI.
                        PortText = string.Empty;
                        UpdateServiceAddressText();

                        break;
                    case ProcessActions.CheckServerHost:
                        CheckServerHost();
                        break;
                    case ProcessActions.InvalidateAuthenticationCode:
                        HandleAuthenticationCodeInvalidation(Helper.Deserialize<ServerMessage>(e.DataContainer.Data)?.Message);
                        break;
                    case ProcessActions.ClearClientCache:
                        HandleClientCacheAbort();
                        break;
                    case ProcessActions.GetLastOperationResult:
                        HandleGetLastOperationResult(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                    case ProcessActions.ClientsMonitoring:
                        // ClientsMonitoring carries no payload to deserialize; only the result
                        // message is logged.
                        Logger.Log(LogLevels.Warn, string.Concat("Clients monitoring: ", e.DataContainer.Result.Message));
                        break;
                    case ProcessActions.ClientListRefresh:
                        HandleClientListRefresh(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                    case ProcessActions.SetClientStateFailure:
                        HandleDeclineRequestResult(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                    case ProcessActions.GetSettingValue:
                        // The VariantList payload is read only when the result code is Success.
                        // Otherwise the handler is skipped and the server's message is logged at
                        // Info.
                        if (e.DataContainer.Result.Code == Base.DataTypes.Enums.ResultCode.Success)
                        {
                            HandleGetSettingValue(Helper.Deserialize<VariantList>(e.DataContainer.Data));
                        }
                        else
                        {
                            Logger.Log(LogLevels.Info, e.DataContainer.Result.Message);
                        }

                        break;
                    case ProcessActions.SetSettingsValue:
                        HandleSetSettingsValue(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                    case ProcessActions.UpdateSettings:
                        HandleUpdateSettings(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                    // These four volatility actions share one handler, which receives the whole
                    // container, including its ProcessAction.
                    case ProcessActions.VolatilitySet:
                    case ProcessActions.VolatilityGet:
                    case ProcessActions.VolatilityCheck:
                    case ProcessActions.VolatilityInitiateSampling:
                        HandleVolatilityCheck(e.DataContainer);
                        break;
                    case ProcessActions.VolatilityResult:
                        HandleVolatilityCheckResult(e.DataContainer);
                        break;
                    case ProcessActions.LogDataList:
                        HandleLogDataList();
                        break;
                    case ProcessActions.LogData:
                        HandleLogData(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                    case ProcessActions.LogDataFileDelete:
                        HandleLogDataFileDelete(Helper.Deserialize<ServerMessage>(e.DataContainer.Data));
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// The progress dialog is closed and awaited before any failure is shown or logged. Actions
        /// not listed here do nothing beyond closing the dialog. This method has no try block.
        /// </summary>
        private async void ExceptionOccured(object sender, ExceptionOccuredEventArgs e)
        {
            await CloseCurrentProgressDialog();
            var type = e.ProcessAction;
            switch (type)
            {
                case ProcessActions.HostShutdown:
                    ShowConnectionFailure(e.Exception);
                    break;
                case ProcessActions.HostExit:
                    // A HostExit failure is logged only while an abort request is outstanding. The
                    // flag is reset, so the same request is not acknowledged twice.
                    if (AbortRequestSent)
                    {
                        AbortRequestSent = false;
                        Logger.Log(LogLevels.Warn, e.Exception);
                    }
                    break;
                case ProcessActions.RequestWebServiceShutdown:
                    Logger.Log(LogLevels.Warn, e.Exception);
                    break;
            }
        }

        /// <summary>
        /// Handles successful completions of the same host actions that ExceptionOccured handles
        /// for failures. Any other action is ignored.
        /// </summary>
        private async void DataExchangeOccurred(object sender, DataExchangeEventArgs e)
        {
            var type = e.DataContainer.ProcessAction;
            switch (type)
            {
                case ProcessActions.HostShutdown:
                    HandleClientHostExit(e.DataContainer.Result);
                    break;
                case ProcessActions.HostExit:
                    // On a successful HostExit the outstanding abort flag is cleared without
                    // logging.
                    if (AbortRequestSent)
                    {
                        AbortRequestSent = false;
                    }
                    break;
                case ProcessActions.RequestWebServiceShutdown:
                    // The RequestWebServiceShutdown result goes to the progress bar update rather
                    // than to the log.
                    UpdateRequestProgressBar(e.DataContainer);
                    break;
                case ProcessActions.CensusList:
                    HandleCensusList(e.DataContainer);
                    break;
            }
        }
    }
}
