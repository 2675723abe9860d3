/*
 * Central runtime object of the service: it holds the sub-processors, configuration, license
 * manager and event manager, and republishes incoming REST and scanner messages as its own events.
 * Those two events are raised on the thread pool, so their subscribers never run on the caller's
 * thread. When the license set changes, it sends a license-details message to the production
 * server, then creates or disposes the event manager to match the new licensing, and finally
 * notifies every connected client. Failures in that sequence are logged, not thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Licensing.Core;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Main processing core of the service runtime.
/// </summary>
public partial class Processor : IDisposable
{
    private List<ClientProcessor> _clientProcessors;

    private ConcurrentDictionary<string, BoardUsageInfo> _boardUsage;

    private ReceiverProcessor _receiverProcessor;

    private ScannerProcessor _scannerProcessor;

    private TestProcessor _testProcessor;

    private MasterdataProcessor _masterdataProcessor;

    private IPrinter _printer;

    private IProductionServer _productionServer;

    private IEnumerable<IProductionServer> _productionServers;

    private AppConfigService _appConfig;

    private LicenseManager _licenseManager;

    private PurgeManager _purgeManager;

    private EventManager _eventManager;

    private bool _isStarted;

    private string _serviceName;

    /// <summary>
    /// Readonly, so the lock object stays the same for the instance's whole lifetime.
    /// </summary>
    private readonly object _syncRoot;

    private int _retryCount;

    private IEnumerable<ITestMode> _testModes;

    private bool _isInitializing;

    private bool _isShuttingDown;

    public const int MaxLogItems = 1000;

    public ObservableCollection<LogMessageEventArgs> LatestLogs;

    private bool _maintenanceRequested;

    public bool InitComplete { get; private set; }

    public DateTime CreationTimeStamp { get; private set; }

    public bool IsMaintainanceMode { get; private set; }

    /// <summary>
    /// Read-only view of the configuration. The same instance also supplies the event-manager
    /// settings in UpdateEventManager.
    /// </summary>
    public AppConfigService AppConfig
    {
        get
        {
            return _appConfig;
        }
    }

    public event EventHandler BasicConfigurationChanged;

    /// <summary>
    /// Raised synchronously on the caller's thread, unlike the REST and scan events, which are
    /// queued to the thread pool.
    /// </summary>
    protected void OnBasicConfigurationChanged()
    {
        BasicConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler<DataExchangeEventArgs> RestMessageReceived;

    /// <summary>
    /// The handler is copied into the closure before the null check. If a subscriber detaches
    /// between the check and the queued invocation, the copy still holds a valid delegate and
    /// cannot become null.
    /// </summary>
    private void RaiseRestMessageReceived(DataContainer data)
    {
        RestMessageReceivedClosure closure = new RestMessageReceivedClosure();
        closure.sender = this;
        closure.data = data;
        closure.handler = RestMessageReceived;
        if (closure.handler != null)
        {
            // Queuing lets the caller return at once. Handlers run later on a pool thread, so they
            // must not assume they run on the thread that received the message.
            ThreadPool.QueueUserWorkItem(closure.Raise);
        }
    }

    public event EventHandler<ClientMessageEventArgs> ScanReceived;

    private void RaiseScanReceived(string clientId, string workplace, string loginUser, ScannerMessage scannerMessage)
    {
        // Same snapshot-and-queue pattern as RaiseRestMessageReceived. The four message values are
        // captured now, so later changes by the caller do not reach the handlers.
        ScanReceivedClosure closure = new ScanReceivedClosure();
        closure.sender = this;
        closure.handler = ScanReceived;
        closure.clientId = clientId;
        closure.workplace = workplace;
        closure.loginUser = loginUser;
        closure.scannerMessage = scannerMessage;
        if (closure.handler != null)
        {
            ThreadPool.QueueUserWorkItem(closure.Raise);
        }
    }

    private void OnLicenseChanged(object sender, LicenseChangedEventArgs e)
    {
        // The whole reaction is skipped unless this call with argument 80 returns true.
        if (FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.ILKNEOHFJGCOCPONIEEKFBHJENELNMAHDDEG(80))
        {
            try
            {
                LicenseDetailsMessage licenseDetailsMessage = new LicenseDetailsMessage();
                // Each license from the manager becomes one LicenseDetail entry carrying the same
                // field values. With no licenses, an empty list is still sent.
                foreach (BELTEZALicense license in _licenseManager.GetLicenses())
                {
                    LicenseDetail item = new LicenseDetail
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
                    };
                    licenseDetailsMessage.Licenses.Add(item);
                }
                // With no production server set, nothing is sent here, but the event-manager
                // update and the client notifications still run.
                _productionServer?.SendAnonymousObject(new DataContainer(ProcessActions.LicenseDetails, Helper.Serialize(licenseDetailsMessage, false), new ResultMessage()));
                HFLNFNPLNKJJJNOONHNOLICHPILHBLLANLGF();
                // Runs after the production server has been informed, so eventing is switched on
                // or off to match the licenses that were just reported.
                UpdateEventManager();
                // Serialized once and reused for every client.
                XElement data = Helper.Serialize(new ServerMessage
                {
                    ProcessAction = ProcessActions.LicenseDetails,
                    Result = ResultCode.Success,
                    Message = FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(5696)
                }, false);
                // If one client's send throws, the loop stops and the remaining clients are not
                // notified. The catch below only logs the error.
                foreach (ClientProcessor client in _clientProcessors)
                {
                    client.SendDataToClient(ProcessActions.LicenseDetails, data);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(5730), ex, LogDestination.Default);
            }
        }
    }

    /// <summary>
    /// Keeps the event manager in step with licensing. If eventing is unlicensed, an existing
    /// manager is disposed and cleared. If it is licensed and no manager exists, one is created. If
    /// a manager already exists, nothing changes.
    /// </summary>
    private void UpdateEventManager()
    {
        if (!_licenseManager.IsEventingLicensed)
        {
            if (_eventManager != null)
            {
                Logger.Log(LogLevels.Info, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(5796), LogDestination.Service);
                _eventManager.Dispose();
                _eventManager = null;
            }
            return;
        }
        if (_eventManager == null)
        {
            Logger.Log(LogLevels.Info, FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(5902), LogDestination.Service);
            _eventManager = new EventManager();
            // Settings are applied only when the manager is created. Repeated calls with eventing
            // still licensed do not reapply changed configurations.
            _eventManager.UpdateSettings(_appConfig.FeatureProviderConfigurations, _appConfig.EventActionLinkConfigurations);
        }
    }
}
