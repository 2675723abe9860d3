/*
 * Keeps one test per client id, a bounded history of ended tests and the test mode chosen for each
 * test. StartTestAsync checks the request against the clients and master data, builds the test on
 * its own copy of the board and registers it. ReceiverProcessor_ClipChanged then moves the clips
 * of the running tests; once every clip is in a done state, FinishTest moves the test to the
 * history. StopTest ends a test as NIO, while UnregisterTest drops one without history.
 * TestChanged and BoardStatusChanged are raised together.
 */
using System.Collections.Concurrent;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Entities;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Runs the tests of the clients: one running test per client. A test holds the board's clips to test; each
/// received clip status moves the clip's test state through the client's test mode (046); when every clip is
/// tested the test ends as passed, a stop ends it as failed. Ended tests go to the history.
/// </summary>
public partial class TestProcessor : IDisposable
{
    private readonly Processor _processor;
    /// <summary>
    /// Keyed by client id, so a client holds at most one entry. Finishing or unregistering removes
    /// it.
    /// </summary>
    private readonly ConcurrentDictionary<string, Test> _tests = new ConcurrentDictionary<string, Test>();
    /// <summary>
    /// Oldest first; FinishTest trims it to MaxHistory.
    /// </summary>
    private readonly ConcurrentQueue<Test> _history = new ConcurrentQueue<Test>();
    /// <summary>
    /// Keyed by test id. A test without an entry uses the fallback rule in
    /// ReceiverProcessor_ClipChanged.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, ITestMode> _testModes = new ConcurrentDictionary<Guid, ITestMode>();
    private const int MaxHistory = 100;

    public TestProcessor(Processor processor)
    {
        _processor = processor;
    }

    public event EventHandler<TestChangedEventArgs> TestChanged;
    public event EventHandler<TestChangedEventArgs> BoardStatusChanged;
    public event EventHandler<EventArgs> TestsCollectionChanged;

    /// <summary>
    /// Starts the test the production interface asked for: the request names the client, the board and the
    /// kind of test. A test the production interface requested tests the clips that interface names for it.
    /// </summary>
    public Task<ReturnContainer> StartTestAsync(ProductionInterfaceRequestEventArgs e, IProductionServer productionServer = null)
    {
        var request = e?.Request;
        if (request == null)
            return Task.FromResult(new ReturnContainer(ResultCode.Error, "No request"));
        // A match on either client id or workplace is enough, and the first match wins.
        var client = _processor.GetClients().FirstOrDefault(c => c.ClientId == request.ClientID || c.Workplace == request.WorkPlace);
        if (client == null)
            return Task.FromResult(new ReturnContainer(ResultCode.Error, $"Unknown client '{request.ClientID ?? request.WorkPlace}'"));
        // Only a running test blocks a new one. Otherwise the new test replaces the client's entry
        // when it is registered.
        if (IsTestRunningForClient(client.ClientId))
            return Task.FromResult(new ReturnContainer(ResultCode.Error, $"A test is running for client '{client.ClientId}'"));
        var board = _processor.GetMasterData()?.Boards?.FirstOrDefault(b => b.Title == request.Board);
        if (board == null)
            return Task.FromResult(new ReturnContainer(ResultCode.Error, $"Board '{request.Board}' not found", ErrorCode.BoardNotFound));

        var testModeName = client.ClientSettings?.Processing?.TestParameter?.TestMode;
        // If the configured mode name is not among the available modes, the first available mode
        // is used. This gives null when none are loaded.
        var testMode = _processor.GetAvailableTestModes()?.FirstOrDefault(m => m.Name == testModeName) ?? _processor.GetAvailableTestModes()?.FirstOrDefault();
        // The serialize and deserialize round trip gives the test its own board, so removing clips
        // and setting test states leave the master data board as it was. Result starts as NIO and
        // only FinishTest changes it.
        var test = new Test
        {
            ClientId = client.ClientId,
            Workplace = client.Workplace,
            Operator = request.Operator,
            OrderNumber = request.OrderNumber,
            KSK = new KSK { Name = request.OrderNumber },
            OrderType = request.OrderType,
            Type = request.ProcessStatus == TestType.Unknown ? TestType.ClipTest : request.ProcessStatus,
            Board = Helper.Deserialize<Board>(Helper.Serialize(board, false)),
            Status = TestStatus.Running,
            Result = TestResult.NIO,
            StartTime = DateTime.UtcNow,
            // the interface's details of the request (e.g. 034's ProcessId) go with the test to its end
            Notes = request.CustomDetails.Select(d => new TestNote { Name = d.Key, Content = d.Value }).ToList(),
        };
        // Example: board clips with LEDs 1, 2 and 3 and an interface answer of [2, 3] leave clips
        // 2 and 3. A null answer, or no production server, keeps every clip.
        var leds = productionServer?.GetClipsToTest(board.Title, request.OrderNumber, client.Workplace, true)?.ToList();
        if (leds != null)
            test.Board.Clips.RemoveAll(c => !leds.Contains(c.LED));
        // An interface that names clips of which none are on the board ends the start here, before
        // any test mode is stored.
        if (leds != null && test.Clips.Count == 0)
            return Task.FromResult(new ReturnContainer(ResultCode.Error, $"No clips to test on board '{board.Title}' from {productionServer.Name}"));
        foreach (var clip in test.Clips)
        {
            clip.TestState = ClipTestState.ClipNotPressedInTest;
            clip.InitialTestState = clip.TestState;
        }
        if (testMode != null)
            _testModes[test.Id] = testMode;
        // Registering and raising the start events under the test's lock makes
        // ReceiverProcessor_ClipChanged, which locks the same object, wait until the start was
        // announced.
        lock (test) // its clip changes wait for its start (ReceiverProcessor_ClipChanged)
        {
            _tests[client.ClientId] = test;
            Logger.Log(LogLevels.Info, $"{test.Type} started for board '{board.Title}' on client '{client.ClientId}' with {test.Clips.Count} clips, test mode '{testMode?.Name}'");
            TestsCollectionChanged?.Invoke(this, EventArgs.Empty);
            OnTestChanged(test);
        }
        return Task.FromResult(new ReturnContainer(ResultCode.Ok, string.Empty, test));
    }

    /// <summary>
    /// Received clip states move the clips of the running tests that hold them.
    /// </summary>
    public void ReceiverProcessor_ClipChanged(object sender, ClipReceivedEventArgs e)
    {
        if (e?.Clips == null)
            return;
        foreach (var test in _tests.Values.Where(t => t.Status == TestStatus.Running))
        lock (test) // clip changes come on parallel tasks (Processor.HandleActionClipChange): a test finishes once
        {
            // Checked again inside the lock because another task may have finished the test after
            // the filter above. This keeps FinishTest to one run per test here.
            if (test.Status != TestStatus.Running)
                continue;
            var changed = false;
            foreach (var status in e.Clips)
            {
                // Several clips may share an address; each of them is moved.
                foreach (var clip in test.Clips.Where(c => c.Address == status.Address))
                {
                    clip.State = status.State;
                    // Without a mode, Pressed makes the clip Tested and any other state leaves its
                    // TestState as it was.
                    clip.TestState = _testModes.TryGetValue(test.Id, out var mode) ? mode.GetNextState(status.State, clip, test.Type)
                        : status.State == ClipState.Pressed ? ClipTestState.Tested : clip.TestState;
                    changed = true;
                }
            }
            if (!changed)
                continue;
            // Example: three clips, two Tested and one NeedlessNotPressed, finish the test as IO.
            // One clip still ClipNotPressedInTest only raises the change events.
            if (test.Clips.All(c => c.TestState is ClipTestState.Tested or ClipTestState.Ok or ClipTestState.GroupOk or ClipTestState.NeedlessNotPressed))
                FinishTest(test, TestResult.IO);
            else
                OnTestChanged(test);
        }
    }

    /// <summary>
    /// TestChanged is raised while the test is still in _tests.
    /// </summary>
    private void FinishTest(Test test, TestResult result)
    {
        test.Result = result;
        test.Status = TestStatus.Finished;
        test.FinishTime = DateTime.UtcNow;
        Logger.Log(LogLevels.Info, $"{test.Type} for board '{test.Board?.Title}' on client '{test.ClientId}' finished: {result}");
        OnTestChanged(test);
        // Removing by key and value only takes this exact test. A newer test under the same client
        // id is left alone, and then no history entry or collection event follows.
        if (_tests.TryRemove(new KeyValuePair<string, Test>(test.ClientId, test)))
        {
            _history.Enqueue(test);
            // Example: a 101st entry dequeues the oldest one.
            while (_history.Count > MaxHistory && _history.TryDequeue(out _))
            {
            }
            _testModes.TryRemove(test.Id, out _);
            TestsCollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnTestChanged(Test test)
    {
        TestChanged?.Invoke(this, new TestChangedEventArgs(test));
        BoardStatusChanged?.Invoke(this, new TestChangedEventArgs(test));
    }

    /// <summary>
    /// Matches the workplace or the client id. The test is marked Canceled before it ends as NIO.
    /// </summary>
    public void StopTest(string workplace)
    {
        var test = GetTestForWorkplace(workplace);
        if (test != null)
        {
            test.Canceled = true;
            FinishTest(test, TestResult.NIO);
        }
    }

    public void AddNoteToTest(string workplace, string note)
    {
        // The note is named by the UTC time in sortable format. Nothing happens when no test
        // matches.
        GetTestForWorkplace(workplace)?.Notes.Add(new TestNote { Name = DateTime.UtcNow.ToString("s"), Content = note });
    }

    /// <summary>
    /// An exchanged clip takes the new address in the running tests too.
    /// </summary>
    public void DoClipExchange(ClipTeachingMessage message)
    {
        if (message?.OldClip == null)
            return;
        // Clips of every registered test are moved, not only those of running tests. The new
        // address comes from NewClip, else from the message's Address, else it stays as it was.
        foreach (var clip in _tests.Values.SelectMany(t => t.Clips).Where(c => c.Address == message.OldClip.Address))
            clip.Address = message.NewClip?.Address ?? message.Address ?? clip.Address;
    }

    /// <summary>
    /// Unlike FinishTest, this writes no history and raises no TestChanged.
    /// </summary>
    public void UnregisterTest(string clientId)
    {
        if (_tests.TryRemove(clientId, out var test))
        {
            _testModes.TryRemove(test.Id, out _);
            TestsCollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public int CountRunningTests() => _tests.Values.Count(t => t.Status == TestStatus.Running);

    /// <summary>
    /// Registered tests come first, then the history from oldest to newest.
    /// </summary>
    public IEnumerable<Test> GetAllTests() => _tests.Values.Concat(_history).ToList();

    public IEnumerable<Test> GetHistoryTests(string clientId) => _history.Where(t => t.ClientId == clientId).ToList();

    public Test GetTest(string clientId) => _tests.TryGetValue(clientId, out var test) ? test : null;

    public Test GetTestForWorkplace(string workplace) => _tests.Values.FirstOrDefault(t => t.Workplace == workplace || t.ClientId == workplace);

    public Test GetTestForBoard(string board) => _tests.Values.FirstOrDefault(t => t.Board?.Title == board);

    public bool IsTestRunningForClient(string clientId) => GetTest(clientId)?.Status == TestStatus.Running;

    public bool IsTestRunningForBoard(string board) => GetTestForBoard(board)?.Status == TestStatus.Running;

    public bool IsTestRunningForWorkplace(string workplace, TestType testType) => _tests.Values.Any(t => t.Workplace == workplace && t.Type == testType && t.Status == TestStatus.Running);

    /// <summary>
    /// The history is in finish order, so the last match is the client's latest finished test. This
    /// gives null when there is none.
    /// </summary>
    public DateTime? GetLastFinishedTestDateTime(string clientId) => _history.Where(t => t.ClientId == clientId).Select(t => (DateTime?)t.FinishTime).LastOrDefault();

    public StatusMessage GetStatus()
    {
        var status = new StatusMessage(true, string.Empty, StatusMessageDescriptions.Tests);
        foreach (var test in _tests.Values)
            status.StatusDetails.Add(new StatusDetail(StatusDetailKeys.Workplaces, $"{test.ClientId}: {test.Type} {test.Board?.Title} {test.Status}"));
        return status;
    }

    public void Dispose()
    {
        // Only the registered tests are cleared; the history and the stored modes remain.
        _tests.Clear();
    }
}
