/*
 * Handles action requests from the production server and scanner events, and manages the shared
 * _clientProcessors list that holds the connected clients. Line-end requests cancel the running
 * test on the named board. Other actions up to that enum value are forwarded to the client
 * processor whose id matches the event. GetClientProcessor picks settings, hooks the new
 * processor's events and adds it to the list; UnsubscribeClient stops it, unhooks it, unregisters
 * it, removes it and disposes it when the client forces an unsubscription. The remaining methods
 * load the service configuration and pass queries on to the test and masterdata processors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime;

public partial class Processor : IDisposable
{
    #region Event handler
    private void ProductionServer_ActionRequested(object sender, ProductionInterfaceActionEventArgs e)
    {
        if (e is null)
        {
            Logger.Log(LogLevels.Warn, "The ActionRequested event was raised without event data.");
            return;
        }
        var action = e.RequestAction;
        if (action == RequestActions.SetLineEnd)
        {
            // Both the event's action and the action inside its payload must be SetLineEnd; a
            // payload with a different action is ignored without logging.
            if (e.Data.Action != RequestActions.SetLineEnd) return;
            var data = Helper.Deserialize<LineStopMessage>(e.Data.Data);
            if (!string.IsNullOrEmpty(data?.Board))
            {
                // Only a board with a running test gets a cancel; an empty or missing board name,
                // or a board with no test, ends the handler with no effect.
                if (!_testProcessor.IsTestRunningForBoard(data.Board)) return;
                Logger.Log(LogLevels.Debug, "There is no test process running on the requested board '" + data.Board + "'");
                var test = _testProcessor.GetTestForBoard(data.Board);
                test?.Cancel();
            }
            return;
        }
        // Relies on the enum's ordering: values above SetLineEnd are dropped here, and only lower
        // values reach a client.
        if (action > RequestActions.SetLineEnd) return;
        // The first client with a matching id receives the event; if no client matches, the event
        // is logged as an error and dropped.
        var client = _clientProcessors.FirstOrDefault(_ => _.ClientId == e.ClientId);
        if (client is null)
        {
            Logger.Log(LogLevels.Error, "The client '" + e.ClientId + "' is not connected and the ActionRequested event can not be delegated.");
            return;
        }
        client.ActionRequested(e);
    }

    private ClientProcessor GetClientProcessor(string clientId, ClientType clientType, ISessionProcessor? sessionProcessor = null)
    {
        ClientSettings? clientSettings;
        // Web clients always start from the defaults, while other clients look up settings stored
        // under their id.
        if (clientType == ClientType.Web)
        {
            clientSettings = ClientSettings.GetDefaults();
        }
        else
        {
            clientSettings = GetClientSettings(clientId);
        }
        if (clientSettings is null)
        {
            Logger.Log(LogLevels.Debug, $"No client settings available for client id '{clientId}'. Setting the default settings.");
            clientSettings = ClientSettings.GetDefaults();
            // Only the fallback defaults take the client id as workplace, and only when they have
            // none; settings found for the client are used unchanged.
            if (string.IsNullOrEmpty(clientSettings.Processing.Workplace))
            {
                clientSettings.Processing.Workplace = clientId;
            }
        }
        var client = new ClientProcessor(clientId, clientSettings, this, clientType);
        client.ClientMessageReceived += ClientProcessor_ClientMessageReceived;
        client.UnsubscribeForced += Client_UnsubscribeForced;
        if (sessionProcessor is not null) client.Add(sessionProcessor);
        _clientProcessors.Add(client);
        Logger.Log(LogLevels.Info, $"ClientId '{client.ClientId}' is connected. Number of connected clients: {_clientProcessors.Count}");
        // CLIP status logging is switched on when any enabled test mode is named exactly "CLIP" or
        // starts with "CLIP ", so "CLIP 2" counts but "CLIPBOARD" does not; this is re-evaluated
        // on every new client.
        var enabledTestModes = _testModes.Where(_ => _.IsEnabled == true);
        _masterdataProcessor.UpdateClipStatusLogging(enabledTestModes.Any(_ => _.Name == "CLIP" || _.Name is not null && _.Name.StartsWith("CLIP ", StringComparison.CurrentCulture)));
        return client;
    }

    private void Client_UnsubscribeForced(object? sender, EventArgs e)
    {
        var data = sender as ClientProcessor;
        UnsubscribeClient(data);
    }

    private void UnsubscribeClient(ClientProcessor? client)
    {
        if (client is null)
        {
            Logger.Log(LogLevels.Warn, "The client is null and can not be unsubscribed.");
            return;
        }
        try
        {
            // A client already removed, for example by a repeated UnsubscribeForced event, returns
            // here instead of being stopped and disposed again.
            if (!_clientProcessors.Contains(client))
            {
                Logger.Log(LogLevels.Warn, "Can not remove the client." + client.ClientId + " from the list because it does not exist.");
                return;
            }
            // The client is stopped before its handlers are detached and it leaves the list; it is
            // disposed only after the log line, which still reads its id and the reduced count.
            client.Stop();
            client.ClientMessageReceived -= ClientProcessor_ClientMessageReceived;
            client.UnsubscribeForced -= Client_UnsubscribeForced;
            _testProcessor.UnregisterTest(client.ClientId);
            _productionServer?.UnregisterClient(client.ClientId);
            _clientProcessors.Remove(client);
            Logger.Log(LogLevels.Info, $"ClientId '{client.ClientId}' has disconnected. Number of connected clients: {_clientProcessors.Count}");
            client.Dispose();
            ApplicationFinalize();
        }
        catch (Exception ex)
        {
            // Any exception during teardown is logged and swallowed, so a client can stay partly
            // unsubscribed.
            Logger.Log(LogLevels.Error, ex);
        }
    }

    private void Service_ScannerReceived(object? sender, ScannerReceivedEventArgs e)
    {
        if (e is null) return;
        SendDataToClient("Scanner_Event", e.Data);
    }
    #endregion

    #region Methods
    public static bool LoadSettings(out AppConfigService configuration, out string error)
    {
        bool result;
        try
        {
            configuration = AppConfigService.Load();
            // When no configuration file exists yet, the loaded values are written out once so
            // that a file is present on later starts.
            if (!File.Exists(Path.Combine(Folders.GetAppFolderPath(), Folders.AppConfigServiceFileName)))
            {
                configuration.Save();
            }
            configuration.InitCollectionsWithDefaultValues();
            error = string.Empty;
            result = true;
        }
        catch (Exception ex)
        {
            error = ex.ToString();
            Logger.Log(LogLevels.Error, ex);
            // On failure the out parameter still receives the defaults, so callers get a usable
            // configuration together with the error text and a false result.
            configuration = DORLELIO.Library.Settings.SettingsBase.GetDefaults<AppConfigService>(out var caughtException);
            if (caughtException is not null) Logger.Log(LogLevels.Error, caughtException);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Gets the license of the application.
    /// </summary>
    /// <returns>License object containing the current license and machine
    /// code</returns>
    public LicenseMessage GetLicenseInformation()
    {
        // Only Windows clients are counted here; web clients are left out of the number passed
        // along.
        return EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN?.GetLicenseInformation(_clientProcessors.Count(_ => _.ClientType == ClientType.Windows));
    }

    /// <summary>
    /// Handles the message from the http server containing a string.
    /// </summary>
    /// <param name="command"></param>
    public void HttpMessageReceived(string command)
    {
        if (string.IsNullOrEmpty(command)) return;
        // The command is wrapped as an HttpMessage ServerMessage with ResultCode.Ok before it is
        // sent to the clients; an empty command sends nothing.
        SendDataToClient(new DataContainer(ProcessActions.HttpMessage, Helper.Serialize(new ServerMessage(ProcessActions.HttpMessage, ResultCode.Ok, command), false)));
    }

    public IEnumerable<string> GetClientIds()
    {
        return _masterdataProcessor.GetClientIds();
    }

    public ClientSetting? GetClientSetting(string clientId)
    {
        return _masterdataProcessor.GetClientSetting(clientId);
    }

    public Test GetTestForWorkplace(string workplace)
    {
        return _testProcessor.GetTestForWorkplace(workplace);
    }
    #endregion

}
