/*
 * Represents one client with any number of sessions. Sessions are added and removed under a lock
 * on _sessions, their incoming messages are raised again as ClientMessageReceived, and outgoing
 * data goes to a snapshot of all current sessions. Test progress is turned into Start,
 * TestStarted, Update or Finish messages under _testLock, so a test's start goes out before its
 * updates. A one-shot timer can force an unsubscribe after a delay, and the request methods
 * forward to the shared Processor, passing this client's id, type or the client itself where
 * needed.
 */
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// One client (workplace) of the service with its sessions (SignalR or web connections). Messages of its
/// sessions go to the Processor; the Processor's answers go to all its sessions.
/// </summary>
public partial class ClientProcessor : IDisposable
{
    private readonly Processor _processor;
    /// <summary>
    /// Guarded by locking the list itself; readers take a copy under the lock and then work on the
    /// copy.
    /// </summary>
    private readonly List<ISessionProcessor> _sessions = new List<ISessionProcessor>();
    /// <summary>
    /// Null while no forced unsubscribe is pending; IsWaitingForForceUnsubscribe reads exactly
    /// this.
    /// </summary>
    private System.Threading.Timer _forceUnsubscribeTimer;

    public ClientProcessor(string clientId, ClientSettings clientSettings, Processor processor, ClientType clientType)
    {
        ClientId = clientId;
        ClientSettings = clientSettings;
        ClientType = clientType;
        _processor = processor;
        ConnectetTime = DateTime.UtcNow;
        // Counts only this connection; SendCounter sends it as SessionCounter next to the user and
        // client counters it is given.
        SessionCounter = new Counter { ClientId = clientId };
    }

    public string ClientId { get; }
    public ClientType ClientType { get; }
    public ClientSettings ClientSettings { get; private set; }
    public string Workplace => ClientSettings?.Processing?.Workplace;
    public string Operator { get; set; }
    public Counter SessionCounter { get; }
    public DateTime ConnectetTime { get; }

    public int SessionCount
    {
        get { lock (_sessions) return _sessions.Count; }
    }

    /// <summary>
    /// IsOnline, IsActive and IsSessionInitiated all mean the same thing: at least one session is
    /// attached.
    /// </summary>
    public bool IsOnline => SessionCount > 0;
    public bool IsActive => SessionCount > 0;
    public bool IsSessionInitiated => SessionCount > 0;
    public bool ForceUnsubscribe { get; private set; }
    public bool IsWaitingForForceUnsubscribe => _forceUnsubscribeTimer != null;

    public event EventHandler<ClientMessageEventArgs> ClientMessageReceived;
    public event EventHandler UnsubscribeForced;

    public void Add(ISessionProcessor session)
    {
        lock (_sessions)
        {
            // A session that is already present is ignored, so its handler is never attached
            // twice.
            if (_sessions.Contains(session))
                return;
            _sessions.Add(session);
        }
        // Subscribed outside the lock; Remove detaches the handler again.
        session.ClientMessageReceived += Session_ClientMessageReceived;
    }

    public void Remove(ISessionProcessor session)
    {
        // Null is ignored. Removing a session that is not in the list still runs the detach, which
        // has no effect when no handler was attached.
        if (session == null)
            return;
        lock (_sessions)
            _sessions.Remove(session);
        session.ClientMessageReceived -= Session_ClientMessageReceived;
    }

    /// <summary>
    /// Raised again with this ClientProcessor as sender, so listeners learn which client the
    /// message came from rather than which session.
    /// </summary>
    private void Session_ClientMessageReceived(object sender, ClientMessageEventArgs e)
    {
        ClientMessageReceived?.Invoke(this, e);
    }

    public void SetClientSettings(string clientId, ClientSettings settings, bool silent)
    {
        // Null settings are ignored and the old ones are kept; a silent update changes the stored
        // settings without telling the sessions.
        if (settings == null)
            return;
        ClientSettings = settings;
        if (!silent)
            SendDataToClient(ProcessActions.ClientSettingsSet, Helper.Serialize(new SettingsMessage(clientId, settings), false));
    }

    public void SendDataToClient(DataContainer container)
    {
        List<ISessionProcessor> sessions;
        // Sends to a copy taken under the lock, so sessions can be added or removed meanwhile and
        // a slow session never holds the lock.
        lock (_sessions)
            sessions = _sessions.ToList();
        foreach (var session in sessions)
        {
            try
            {
                session.SendDataToClient(this, new DataExchangeEventArgs(container));
            }
            catch (Exception ex)
            {
                // A failing session is logged and skipped; the remaining sessions still receive
                // the data.
                Logger.Log(LogLevels.Error, $"Sending {container.ProcessAction} to client {ClientId} failed", ex);
            }
        }
    }

    public void SendDataToClient(ProcessActions processAction, XElement data)
    {
        SendDataToClient(new DataContainer(processAction, data, new ResultMessage(ResultCode.Success)));
    }

    public void SendDataToClient(ProcessActions processAction, XElement data, ISessionProcessor session)
    {
        // Reaches only the given session and has none of the broadcast's exception handling, so an
        // exception goes to the caller.
        session.SendDataToClient(this, new DataExchangeEventArgs(new DataContainer(processAction, data, new ResultMessage(ResultCode.Success))));
    }

    public void SendClientMessage(ResultCode result, string message, ProcessActions processAction)
    {
        SendDataToClient(processAction, Helper.Serialize(new ServerMessage(processAction, result, message), false));
    }

    public void SendCounter(Counter userCounter, Counter clientCounter)
    {
        SendDataToClient(ProcessActions.ServiceCounterChanged, Helper.Serialize(new CounterMessage { UserCounter = userCounter, ClientCounter = clientCounter, SessionCounter = SessionCounter }, false));
    }

    /// <summary>
    /// Id of the last test announced with Start; a different id marks a new test.
    /// </summary>
    private Guid _startedTestId;
    private readonly object _testLock = new object();

    // as the clients' CliptestViewModel (010) reads them: a new test and its end as Test, its clip states as TestUpdate
    // (TestStarted, which the web layouts (047) take as the start, then TestChanged)
    // the start and the clip changes come on different tasks: one at a time, so that the start goes first
    public void HandleTestChanged(Test test)
    {
        lock (_testLock)
        {
            // A finished test goes out whole as Finish and leaves _startedTestId unchanged, so a
            // later change of that same test would be sent as Update.
            if (test.Status == TestStatus.Finished)
            {
                SendDataToClient(ProcessActions.Finish, Helper.Serialize(test, false));
                return;
            }
            var update = Helper.Serialize(new TestUpdate { TestId = test.Id, TestStatus = test.Status, Clips = test.Clips }, false);
            // Example: the first call for test A sends Start with the whole test and TestStarted
            // with the clip states, and stores A. Later calls for A send only Update. A call for
            // test B sends Start and TestStarted again.
            if (test.Id == _startedTestId)
            {
                SendDataToClient(ProcessActions.Update, update);
                return;
            }
            _startedTestId = test.Id;
            SendDataToClient(ProcessActions.Start, Helper.Serialize(test, false));
            SendDataToClient(ProcessActions.TestStarted, update);
        }
    }

    public void ActionRequested(ProductionInterfaceActionEventArgs e)
    {
        // Without data, a message holding only the requested action is sent.
        SendDataToClient(ProcessActions.ServiceUserInteractionRequired, Helper.Serialize(e.Data ?? new UserInteractionMessage(e.Action, null), false));
    }

    public void ActionResponseReceived(RequestActions action)
    {
        Logger.Log(LogLevels.Debug, $"Client {ClientId} answered {action}");
    }

    /// <summary>
    /// A test can be finished only while at least one session is attached.
    /// </summary>
    public bool CanTestBeFinished() => IsOnline;

    public void MasterdataProcessor_ClipToTeachDone(object sender, DataExchangeEventArgs e)
    {
        SendDataToClient(e.Data);
    }

    public void StartForcedUnsubscribe(TimeSpan delay)
    {
        // Cancels any pending timer first, so a second call starts the delay anew.
        StopForcedUnsubscribe();
        // Fires once, because the period is infinite, on a thread-pool thread. The flag is set
        // before UnsubscribeForced is raised, so handlers already see ForceUnsubscribe as true.
        _forceUnsubscribeTimer = new System.Threading.Timer(_ =>
        {
            ForceUnsubscribe = true;
            UnsubscribeForced?.Invoke(this, EventArgs.Empty);
        }, null, delay, Timeout.InfiniteTimeSpan);
    }

    public void StopForcedUnsubscribe()
    {
        _forceUnsubscribeTimer?.Dispose();
        _forceUnsubscribeTimer = null;
        // Also clears a flag set by a timer that has already fired.
        ForceUnsubscribe = false;
    }

    public void Stop()
    {
        StopForcedUnsubscribe();
        List<ISessionProcessor> sessions;
        lock (_sessions)
            sessions = _sessions.ToList();
        // Each session goes through Remove, which also detaches its handler; iterating over the
        // snapshot keeps the list unchanged during the loop.
        foreach (var session in sessions)
            Remove(session);
    }

    public void Dispose()
    {
        Stop();
    }

    #region Requests of the client's sessions (the SignalR hub calls these)

    public ServiceStatusMessage GetServiceStatus() => _processor.GetServiceStatus();

    public MasterData GetMasterdata() => _processor.GetMasterData();

    public ReturnContainer SetMasterdata(MasterData masterData) => _processor.SetMasterData(masterData);

    public ReturnContainer DeleteMasterdata() => _processor.DeleteMasterData();

    public ClientSettings GetClientSettings() => _processor.GetClientSettings(ClientId);

    public LicenseMessage GetLicenseInformation() => _processor.GetLicenseInformation();

    public ResultMessage InitializeBoard(ICollection<Guid> boardIds) => _processor.InitializeBoard(boardIds);

    public void SetMaintainanceMode() => _processor.SetMaintainanceMode();

    public void ResetMaintainanceMode() => _processor.ResetMaintainanceMode();

    public void StartClipExchange(TeachingMessageBase teachingMessage) => _processor.StartClipExchange(this, teachingMessage);

    public void StopClipExchange() => _processor.StopClipExchange(this);

    public ReturnContainer DoClipExchange(ClipTeachingMessage message) => _processor.DoClipExchange(message);

    public string GetImage(Guid imageId) => _processor.GetImage(imageId);

    public MatrixConfiguration GetMatrixLayout(Guid layoutId) => _processor.GetMatrixLayout(layoutId);

    public ReturnContainer SetMatrixLayout(MatrixConfigurationMessage message) => _processor.SetMatrixLayout(message);

    public ReturnContainer SetClipPositions(BoardPositioningMessage message) => _processor.SetClipPositions(message);

    public ModulesMessage GetModules() => _processor.GetModules();

    public ReturnContainer SetModules(ModulesMessage message) => _processor.SetModules(message);

    /// <summary>
    /// Returns false both when the processor returns no id list and when the id is not in it.
    /// </summary>
    public bool ClientSettingsExistsInDatabase(string clientId) => _processor.GetClientIds()?.Contains(clientId) == true;

    public ResultMessage SetClientSettings(string clientId, ClientSettings settings)
    {
        // The processor's error text is carried into the error result.
        return _processor.SetClientSettings(clientId, ClientType, settings, out var error)
            ? new ResultMessage(ResultCode.Success)
            : new ResultMessage(ResultCode.Error, error);
    }

    public ResultMessage CreateMasterDataBackup(BackupMessage message) => _processor.CreateMasterDataBackup(message, false);

    /// <summary>
    /// Sends the client's running test again (after a reconnect).
    /// </summary>
    public void SendSyncTest()
    {
        // Nothing is sent when the processor has no running test for this client.
        var test = _processor.GetTest(ClientId);
        if (test != null)
            SendDataToClient(ProcessActions.TestSync, Helper.Serialize(new SyncMessage { Test = test }, false));
    }

    #endregion
}
