/*
 * Switches the processor to the configured production server interface and keeps master data,
 * boards, clips and clients in step with the application config. EstablishConnection compares the
 * attached server's name with the configured one. On a mismatch it unhooks and disposes the old
 * interface, hooks the new one's events, initializes it with the master-data backend, registers
 * online clients and sends license details. HandleMasterDataCheckResult reloads master data only
 * when the configured backend name differs, then refreshes board usage, the clip list and client
 * settings, and notifies the event manager. LoadAllProductionInterfaceLoaders imports the
 * available interfaces and returns an empty list on any failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.RegularExpressions;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base;

namespace DORLELIO.Cliptest.Service.Runtime
{
  /// <summary>
  /// Class for overall processing 
  /// </summary>
  public partial class Processor : IDisposable
  {
    /// <summary>
    /// Switch to configured production interface if necessary and register clients
    /// </summary>
    /// <param name="initServer"></param>
    private void EstablishConnection(bool initServer)
    {
      // Name is null when no server is attached or it has no name, and null or empty counts as a
      // mismatch, so the first call always searches for an interface.
      string name = _productionServer?.Name?.ToString();
      IProductionServer productionServer = null;

      // The switch path ends with its own return, so the initServer handling and
      // CheckSettingsChanged below only run when the configured interface is already attached.
      if (string.IsNullOrEmpty(name) || name != _appConfig.ProductionServerInterface)
      {
        // Search for production interface
        if ((productionServer = _productionServers.FirstOrDefault(x => x.Name?.ToString() == _appConfig.ProductionServerInterface)) == null)
        {
          // When nothing matches, the current interface stays attached and the settings check is
          // skipped.
          Logger.Log(LogLevels.Warn, $"Configured server interface '{_appConfig.ProductionServerInterface}' could not be found");
          return;
        }

        // Detach
        if (_productionServer != null)
        {
          // Handlers are removed before Dispose so events from the replaced instance no longer
          // reach this processor.
          _productionServer.ConnectionEstablishedChanged -= productionInterface_ConnectionStateChanged;
          _productionServer.TestStart -= productionServer_Request;
          _productionServer.TestStop -= productionServer_TestStop;
          _productionServer.ErrorOccured -= productionServer_Error;
          _productionServer.RequestAction -= ProductionServer_ActionRequested;
          ((IDisposable)_productionServer).Dispose();
          _productionServer = null;
        }

        // Enable events from Production interface
        _productionServer = productionServer;
        // Handlers are attached before Init, so any event raised during Init is already handled.
        _productionServer.ConnectionEstablishedChanged += productionInterface_ConnectionStateChanged;
        _productionServer.TestStart += productionServer_Request;
        _productionServer.TestStop += productionServer_TestStop;
        _productionServer.ErrorOccured += productionServer_Error;
        _productionServer.RequestAction += ProductionServer_ActionRequested;

        // Initialize new connection
        if (!_productionServer.Init(_masterdataProcessor.GetBackend(), out string message))
        {
          // After a failed Init the new interface stays assigned and subscribed, but no clients
          // are registered and no licenses are sent; a later call with the same name takes the
          // non-switch path and does not call Init again.
          Logger.Log(LogLevels.Warn, "Init of server connection failed: " + message);
          return;
        }

        // Register all online clients on new production interface
        _clientProcessors?.Where(x => x.IsOnline).ToList().ForEach(p =>
        {
          // Only clients reporting IsOnline are registered, and ToList fixes that set before
          // registration starts.
          _productionServer?.RegisterClient(p.ClientId, p.ClientSettings);
        });

        // Send license information to server
        var licenseDetails = new LicenseDetailsMessage();
        // Each license becomes one LicenseDetail with the same field values.
        foreach (var license in EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.GetLicenses())
        {
          licenseDetails.Licenses.Add(new LicenseDetail()
          {
            ActivatedAt = license.ActivatedAt,
            ActivationKey = license.ActivationKey,
            ActivationKeyFormatted = license.ActivationKeyFormatted,
            InstallationId = license.InstallationId,
            InstallationIdFormatted = license.InstallationIdFormatted,
            IsDemo = license.IsDemo,
            IsDongleLicense = license.IsDongleLicense,
            LastStart = license.LastStart,
            LastStop = license.LastStop,
            LicenseKey = license.LicenseKey,
            LicenseKeyFormatted = license.LicenseKeyFormatted,
            ModuleName = license.ModuleName,
            ValidUntil = license.ValidUntil
          });
        }
        // Licenses are sent as a serialized payload tagged ProcessActions.LicenseDetails.
        _productionServer?.SendAnonymousObject(new DataContainer(ProcessActions.LicenseDetails, Helper.Serialize(licenseDetails, false), new ResultMessage()));
        return;
      }

      // With initServer, all registrations are rebuilt: every client is unregistered, then only
      // clients still online are registered again.
      if (initServer)
      {
        _productionServer?.UnregisterAllClients();
        _clientProcessors?.Where(x => x.IsOnline).ToList().ForEach(p =>
        {
          _productionServer?.RegisterClient(p.ClientId, p.ClientSettings);
        });
      }
      // Send initial config to server
      _productionServer?.CheckSettingsChanged(_masterdataProcessor.GetBackend());
    }

    /// <summary>
    /// Returns true only when the backend changed and master data was reloaded; otherwise it checks
    /// for config changes and returns false without touching boards, clips or clients.
    /// </summary>
    bool HandleMasterDataCheckResult()
    {
      // Backend changed?
      string backendName = _masterdataProcessor.GetBackend()?.Name?.ToString();
      if (string.IsNullOrEmpty(backendName) || backendName != _appConfig.BackendName)
      {
        _masterdataProcessor.Update(_appConfig.BackendName); // New configured backend
      }
      else
      {
        _masterdataProcessor.CheckConfigChanged();
        return false;
      }

      var boardTitles = _masterdataProcessor.GetMasterData()?.Boards;
      if (boardTitles != null)
      {
        // Update used board list
        HandleUpdateBoardList(boardTitles.Select(x => x.Title));
      }

      // Get combined list 
      var clipList = GetCombinedClipList();
      // A null or empty list is only logged and is still passed to the receiver.
      if (clipList == null || !clipList.Any())
      {
        Logger.Log(LogLevels.Info, "Combined clip list is empty");
      }
      _receiverProcessor.SetNewClipList(clipList);

      // Newly added?
      HandleAddedClients(_masterdataProcessor.GetClientIds());

      // Update all available clients
      foreach (var client in _clientProcessors)
      {
        // Settings are applied to every client processor, including those just added by
        // HandleAddedClients.
        var configuration = _masterdataProcessor.GetClientSettings(client.ClientId);
        client.SetClientSettings(client.ClientId, configuration, true);
      }

      // Notify listeners about updated data
      _eventManager?.UpdateMasterdata(_masterdataProcessor.GetMasterData());

      return true;
    }

    void HandleUpdateBoardList(IEnumerable<string> titles)
    {
      _boardUsage?.Clear(); // Remove all known boards to ensure <n> newest are in this list after applying new configured filter
      // With StartWithEmptyList set, board usage stays empty after the clear. Otherwise every
      // title, or only those matching BoardTitlePattern when it is set, is added with LastUsage
      // set to now, and TryAdd skips duplicate titles.
      if (!_appConfig.BoardFilterConfiguration.StartWithEmptyList)
      {
        // Add all filtered boards to usedBoardList to ensure there is enough to be filtered
        foreach (var item in string.IsNullOrEmpty(_appConfig.BoardFilterConfiguration.BoardTitlePattern) ? titles :
          titles.Where(x => Regex.IsMatch(x, _appConfig.BoardFilterConfiguration.BoardTitlePattern)))
          _boardUsage.TryAdd(item, new BoardUsageInfo() { Name = item, LastUsage = DateTime.Now });
      }
    }

    void HandleAddedClients(IEnumerable<string> clientList)
    {
      foreach (var clientId in clientList)
      {
        var client = _clientProcessors.FirstOrDefault(c => c.ClientId == clientId);

        // A new client is created only while fewer online processors exist than
        // ViewClientLicenseCount; with a count of 3 and 3 online, a fourth unknown id is logged
        // and skipped. Known clients bypass this check.
        if (client == null)
        {
          // Do not add new clients if license is not valid!
          if (_clientProcessors.Count(c => c.IsOnline) >= EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN.ViewClientLicenseCount)
          {
            Logger.Log(LogLevels.Info, $"Client '{clientId}' cannot be handled due to license restrictions!");
            continue;
          }
          // Add clients which are not configured in service settings
          client = AddClient(clientId, ClientType.View, null);
          if (client == null)
          {
            Logger.Log(LogLevels.Warn, $"Client '{clientId}' could not be added!");
            continue;
          }
          // Set default workplace name if not available
          if (string.IsNullOrEmpty(client.ClientSettings.Processing.Workplace))
            client.ClientSettings.Processing.Workplace = client.ClientId;
        }

        // Every client, new or existing, goes through HandleAddClient, and on failure its message
        // is logged and the client is removed.
        if (!HandleAddClient(client.ClientId, client.ClientType, client.ClientSettings, out string message))
        {
          Logger.Log(LogLevels.Info, message);
          RemoveClient(client);
        }
      }
    }

    /// <summary>
    /// Load available production interfaces from DLLs delivered
    /// </summary>
    /// <returns></returns>
    IEnumerable<IProductionServer> LoadAllProductionInterfaceLoaders()
    {
      // Any exception is logged to the event log and yields an empty list, so callers never
      // receive null.
      try
      {
        var importer = new ProductionInterfaceLoader();
        if (importer.DoImport(out string message) == false)
        {
          Logger.Log(LogLevels.Warn, "Registration of production interfaces failed: " + message, LogDestination.EventLog);
          return new List<IProductionServer>();
        }

        // ToList enumerates the components inside the try, so errors raised during lazy
        // enumeration are caught here.
        return importer.GetAllComponents().ToList();
      }
      catch (Exception ex) {
        Logger.Log(LogLevels.Error, ex, LogDestination.EventLog);
        return new List<IProductionServer>();
      }
    }
  }
}
