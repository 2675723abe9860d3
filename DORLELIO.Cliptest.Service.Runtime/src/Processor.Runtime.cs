using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Constructor, start and the helpers the Processor's partials call. The partials name some fields by a second
/// name; the second names point at the readable fields of Processor.cs.
/// </summary>
public partial class Processor
{
    private List<ClientProcessor> _clients { get => _clientProcessors; set => _clientProcessors = value; }
    private IProductionServer _productionInterface { get => _productionServer; set => _productionServer = value; }
    private AppConfigService _config { get => _appConfig; set => _appConfig = value; }
    private LicenseManager EIKDOGHDHIHHBPLKINKMHGOKDJKDEBHNNICN { get => _licenseManager; set => _licenseManager = value; }
    private ReceiverProcessor _receiver { get => _receiverProcessor; set => _receiverProcessor = value; }
    private ConcurrentDictionary<string, BoardUsageInfo> _boardUses { get => _boardUsage; set => _boardUsage = value; }

    /// <summary>Text given to clients while the service waits for its configuration.</summary>
    private string _notInitializedMessage;

    /// <summary>Milliseconds a production interface request waits for another one to finish.</summary>
    private int _productionRequestTimeout = 30000;

    /// <summary>The application-started notice went out.</summary>
    private bool _startupFinishedSent;

    /// <summary>A clip list refresh waits for the running tests to end.</summary>
    private bool _clipListRefreshPending;

    private bool _disposed;

    private readonly List<Test> _resumedTests = new List<Test>();

    public Processor()
    {
        _syncRoot = new object();
        _clientProcessors = new List<ClientProcessor>();
        _boardUsage = new ConcurrentDictionary<string, BoardUsageInfo>();
        LatestLogs = new ObservableCollection<LogMessageEventArgs>();
        CreationTimeStamp = DateTime.UtcNow;
        _testModes = new List<ITestMode>();
        _productionServers = new List<IProductionServer>();
    }

    /// <summary>
    /// Starts the processor with the service configuration: logging, licence, plug-ins, backend, production
    /// interface, receivers, scanners, purge and (when licensed) eventing.
    /// </summary>
    public bool Init(AppConfigService config, out string error)
    {
        lock (_syncRoot)
        {
            try
            {
                _isInitializing = true;
                _appConfig = config;
                if (!TryConfigureLog(config, out error))
                    Logger.Log(LogLevels.Warn, error);

                _licenseManager = new LicenseManager(config.License);
                _licenseManager.LicenseChanged += OnLicenseChanged;

                _testModes = LoadTestModes().ToList();
                _printer = LoadPrinters().FirstOrDefault();
                _productionServers = LoadAllProductionInterfaceLoaders();
                // Serves until EstablishConnection attaches the configured production interface.
                _productionServer = new EmptyProductionServer();
                Logger.Log(LogLevels.Info, $"Loaded {_testModes.Count()} test modes, {(_printer == null ? 0 : 1)} printers, {_productionServers.Count()} production interfaces");

                _masterdataProcessor = new MasterdataProcessor();
                _masterdataProcessor.ClipListChanged += _masterdataProcessor_ClipListChanged;

                _testProcessor = new TestProcessor(this);
                _testProcessor.TestChanged += OnTestChanged;
                _testProcessor.BoardStatusChanged += OnBoardStatusChanged;

                ResetMaintainanceMode();

                _scannerProcessor = new ScannerProcessor();
                _scannerProcessor.ScanReceived += Service_ScannerReceived;

                _purgeManager = new PurgeManager(this);
                _purgeManager.DisablePurgeRequested += PurgeSettings_PurgeReceived;

                InitComplete = true;
                var result = ApplyNewSettings(null, true);
                if (result.Code != ResultCode.Success)
                {
                    error = result.Message;
                    InitComplete = false;
                    return false;
                }

                UpdateEventManager();
                _isStarted = true;
                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.ToString();
                InitComplete = false;
                Logger.Log(LogLevels.Fatal, ex);
                return false;
            }
            finally
            {
                _isInitializing = false;
            }
        }
    }

    /// <summary>
    /// Applies the configured backend and production interface and registers the clients.
    /// </summary>
    private void RefreshComponents()
    {
        HandleMasterDataCheckResult();
        EstablishConnection(true);
    }

    /// <summary>
    /// Background work is the purge manager's; UpdateSettings stops its run before the settings change and
    /// starts it again, so nothing else is held here. Returns whether it exists.
    /// </summary>
    private bool SuspendBackgroundTasks() => _purgeManager != null && !_isShuttingDown;

    private void ResumeBackgroundTasks(bool wasActive)
    {
    }

    /// <summary>
    /// Clips of all boards of the master data: the receivers' clip list.
    /// </summary>
    public List<Clip> GetCombinedClipList()
    {
        return _masterdataProcessor?.GetMasterData()?.Boards?.SelectMany(b => b.Clips).ToList() ?? new List<Clip>();
    }


    private List<Clip> GetClipList() => GetCombinedClipList();

    private List<Clip> getClipList() => GetCombinedClipList();

    private void setBoardInUse(IEnumerable<string> titles) => HandleUpdateBoardList(titles);

    private bool isTestRunning() => _testProcessor != null;

    private bool hasContext() => false;

    private void HFLNFNPLNKJJJNOONHNOLICHPILHBLLANLGF() => CheckViewClientLicenses();

    private bool IsTestRunningForClient(ClientProcessor client) => IsTestRunningForClient(client.ClientId);


    private bool HaveClientRegistratedVariantsByClientID(string clientId) => IsTestRunningForClient(clientId);


    private void ClearClientByClientControlSettings(ClientProcessor client) => RemoveClient(client);

    private void RemoveClient(ClientProcessor client) => UnsubscribeClient(client);

    /// <summary>
    /// A test started running: its board counts as used now.
    /// </summary>
    private void RegisterBoardUsage(Test test)
    {
        var title = test.Board?.Title;
        if (string.IsNullOrEmpty(title))
            return;
        var usage = _boardUsage.GetOrAdd(title, t => new BoardUsageInfo { Name = t });
        usage.UsageCount++;
        usage.LastUsage = DateTime.Now;
    }

    private ClientProcessor AddClient(string clientId, ClientType clientType, ISessionProcessor session) => GetClientProcessor(clientId, clientType, session);

    private ClientProcessor GetOrCreateClient(string clientId, ClientType clientType, ISessionProcessor session) => GetClientProcessor(clientId, clientType, session);

    private bool HandleAddClient(string clientId, ClientType clientType, ClientSettings clientSettings, out string message) => RegisterClient(clientId, clientType, clientSettings, out message);

    private bool Setup(string clientId, ClientType clientType, ClientSettings clientSettings, out string message) => RegisterClient(clientId, clientType, clientSettings, out message);

    private bool ChangingClientRequired(string clientId, ClientType clientType, ClientSettings settings, out string error)
    {
        error = string.Empty;
        return true;
    }

    private bool TryAcceptConnection(string clientId, string workplace) => _clientProcessors.Any(c => c.ClientId == clientId && c.Workplace == workplace);

    /// <summary>
    /// A new session of a client: the production interface learns of it and every client gets the new status.
    /// </summary>
    private void OnClientSubscribed(ClientProcessor client, ISessionProcessor session)
    {
        _productionServer?.RegisterSession(client.ClientId, session, client.ClientType);
        BroadcastServiceStatus();
    }

    /// <summary>
    /// After a client left: the others get the new status.
    /// </summary>
    private void ApplicationFinalize()
    {
        if (!_isShuttingDown)
            BroadcastServiceStatus();
    }

    /// <summary>
    /// Starts the test the production interface requested for a client.
    /// </summary>
    private ReturnContainer HandleRequest(string clientId, ProductionInterfaceRequestEventArgs e, string operatorString)
    {
        if (IsMaintainanceMode)
            return new ReturnContainer(ResultCode.Error, "Maintainance mode is set");
        e.Request.Operator = operatorString;
        return _testProcessor.StartTestAsync(e, _productionServer).Result;
    }

    private void HandleClipChange(XElement data)
    {
        if (Helper.TryDeserialize(data, out ClipStatus clipStatus))
            Receiver_ClipChanged(this, new ClipReceivedEventArgs(clipStatus));
    }

    private void productionServer_TestStop(object sender, ProductionInterfaceRequestEventArgs e)
    {
        _testProcessor?.StopTest(e?.Request?.WorkPlace);
    }

    private void _masterdataProcessor_ClipListChanged(object sender, ClipListChangedEventArgs e)
    {
        OnClipExchange(new List<ClipTeachingMessage>());
    }

    private Task<ExportTest> GetExportTestAsync(Test test, DateTime? startTime)
    {
        // The backend sums up each clip's status log since the test's start (its presses, their time and count).
        _masterdataProcessor.GetClipStatusLog(test.Clips, _clientProcessors.FirstOrDefault(c => c.ClientId == test.ClientId)?.ClientSettings.Processing.TestParameter.LatencyPeriod ?? 0, startTime);
        return Task.FromResult(new ExportTest(test));
    }

    private void WriteClipsToTest(ExportDestinations destination, ExportTest exportTest)
    {
        switch (destination)
        {
            case ExportDestinations.Backend:
                _masterdataProcessor.WriteClipsToTest(exportTest);
                break;
            case ExportDestinations.ProductionInterface:
                _productionServer?.WriteClipsToTest(exportTest);
                break;
        }
    }

    public ResultMessage CreateMasterDataBackup(BackupMessage message, bool isAutomatic)
    {
        var backup = _masterdataProcessor?.CreateConfigurationBackup();
        if (backup == null || string.IsNullOrEmpty(message?.Directory))
            return new ResultMessage(ResultCode.Error, "No backup created");
        Directory.CreateDirectory(message.Directory);
        var file = Path.Combine(message.Directory, $"Backup_{DateTime.Now:yyyyMMdd_HHmmss}{(isAutomatic ? "_auto" : string.Empty)}.xml");
        Helper.Serialize(backup, false).Save(file);
        return new ResultMessage(ResultCode.Success, file);
    }

    private void SendDataToClient(string clientId, ScannerMessage message)
    {
        var client = _clientProcessors.FirstOrDefault(c => c.ClientId == clientId);
        RaiseScanReceived(clientId, client?.Workplace, null, message);
        client?.SendDataToClient(ProcessActions.ScanReceived, Helper.Serialize(message, false));
        // The production interface gets the scan with the client's workplace (in order where its setting enforces
        // the sequence); its result, and the scan it expects next, go back to that client.
        var result = client == null ? null : _productionServer?.HandleScanMessage(clientId, message, client.Workplace,
            client.ClientSettings.ScannerMessageConfiguration.Required.FirstOrDefault(s => s.Id == message.MessageSettingId)?.EnforceSequence == true);
        if (result == null)
            return;
        client.SendClientMessage(result.Result, result.Message, result.Result == ResultCode.Ok ? ProcessActions.setstatusline : ProcessActions.ErrorMessage);
        if (result.Object is ScannerMessageSetting next)
            client.SendDataToClient(ProcessActions.scannerMessageToShow, Helper.Serialize(next, false));
    }

    private void SendDataToClient(string clientId, XElement data)
    {
        foreach (var client in _clientProcessors.Where(c => c.ClientId == clientId || c.Workplace == clientId))
            client.SendDataToClient(ProcessActions.ScanReceived, data);
    }

    private void SendDataToClient(DataContainer container)
    {
        RaiseRestMessageReceived(container);
        foreach (var client in _clientProcessors)
            client.SendDataToClient(container);
    }

    private sealed class RestMessageReceivedClosure
    {
        public Processor sender;
        public DataContainer data;
        public EventHandler<DataExchangeEventArgs> handler;

        public void Raise(object state) => handler(sender, new DataExchangeEventArgs(data));
    }

    private sealed class ScanReceivedClosure
    {
        public Processor sender;
        public EventHandler<ClientMessageEventArgs> handler;
        public string clientId;
        public string workplace;
        public string loginUser;
        public ScannerMessage scannerMessage;

        public void Raise(object state)
        {
            var message = scannerMessage;
            message.Workplace ??= workplace;
            handler(sender, new ClientMessageEventArgs(new DataContainer(ProcessActions.ScanReceived, Helper.Serialize(message, false), new ResultMessage(ResultCode.Success))));
        }
    }
}
