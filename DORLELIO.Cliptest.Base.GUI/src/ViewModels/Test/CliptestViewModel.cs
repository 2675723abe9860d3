/*
 * Presents a running clip test: messages passed to AddTestMessage are queued and handled in
 * arrival order by one background task, which deserializes each one and starts, updates, finishes
 * or resynchronizes the shown test. Board, order, operator, type, result and timing properties are
 * set through the WPF dispatcher when an application dispatcher exists, and on the calling thread
 * otherwise. Changes to Clips happen under a Monitor lock on that collection with a 5000 ms
 * timeout and with its notifications suspended; they resume at once or, when VisuRefreshRate is
 * positive, after that delay in Notify, with _blocking folding bursts of updates into one refresh.
 * A one-second timer counts State.RemainingTime down from StartTest until FinishTest, AbortTest or
 * Pause stops it. ClipCountNio tracks failing clips, and a Running update that disagrees with the
 * shown test, or arrives with no failing clips, raises SyncTestRequested.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;
using Telerik.Windows.Data;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Events;
using System.Windows;
using Application = System.Windows.Application;
using Timer = System.Timers.Timer;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels.Test
{
    using Test = DORLELIO.Cliptest.Base.DataTypes.Test;
    using TestChangedEventArgs = DORLELIO.Cliptest.Base.GUI.Events.TestChangedEventArgs;
    /// <summary>
    ///     The view model for displaying the current cliptest
    /// </summary>
    public class CliptestViewModel : PageViewModelBase
    {
        /// <summary>
        /// Queue of incoming messages, filled by AddTestMessage from any thread and drained in
        /// arrival order by the single background task from StartProcessingTestMessages; Dispose
        /// disposes it and sets it to null.
        /// </summary>
        private BlockingCollection<DataContainer> _testMessages;
        /// <summary>
        /// Token source of that consumer task; cancelling it makes the consuming enumeration throw
        /// and ends the task.
        /// </summary>
        private CancellationTokenSource _testMessagesCancellationTokenSource;
        /// <summary>
        /// One-second auto-reset timer that counts State.RemainingTime down; StartTest starts it
        /// only for a test with a positive timeout, and FinishTest, AbortTest, Pause and Dispose
        /// stop it. It stays null when the design-time constructor is used.
        /// </summary>
        private Timer _updateElapsedTimeTimer;
        /// <summary>
        /// True while a delayed Notify is pending; clip updates made during that time leave the
        /// collection's notifications suspended, so the one pending resume shows them all together.
        /// </summary>
        private bool _blocking;
        /// <summary>
        /// When true, UpdateChangedClips never requests a test sync.
        /// </summary>
        private bool _syncCheckDisabled;
        /// <summary>
        /// Style set handed to every ClipStatusViewModel this class creates.
        /// </summary>
        private IEnumerable<ClipStateStyleViewModel> _styles;

        #region Properties

        /// <summary>
        ///     The visu refresh rate
        /// </summary>
        public int VisuRefreshRate { get; set; }

        /// <summary>
        /// The collection instance is also the Monitor lock object used by UpdateAllClips,
        /// UpdateChangedClips and Notify, so all clip changes are serialized on it.
        /// </summary>
        private ObservableItemCollection<ClipStatusViewModel> _clips;

        /// <summary>
        ///     List of <see cref="ClipStatusViewModel" />
        /// </summary>
        public ObservableItemCollection<ClipStatusViewModel> Clips
        {
            get { return _clips; }
            set
            {
                // Assigning the value already held returns early and raises no PropertyChanged;
                // every property setter below follows the same pattern.
                if (value == _clips)
                {
                    return;
                }

                _clips = value;
                RaisePropertyChanged(nameof(Clips));
            }
        }

        private List<VariantParameter> _variantParameters;

        public List<VariantParameter> VariantParameters
        {
            get { return _variantParameters; }
            set
            {
                if (value == _variantParameters)
                {
                    return;
                }

                _variantParameters = value;
                RaisePropertyChanged(nameof(VariantParameters));
            }
        }

        private TestResult _result;

        /// <summary>
        ///     Result of the current cliptest
        /// </summary>
        public TestResult Result
        {
            get { return _result; }
            set
            {
                if (value == _result)
                {
                    return;
                }

                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        private OperatorStateViewModel _state;

        /// <summary>
        ///     The current operator state
        /// </summary>
        public OperatorStateViewModel State
        {
            get { return _state; }
            set
            {
                if (value == _state)
                {
                    return;
                }

                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        private BoardStatus _boardStatus;

        /// <summary>
        ///     Current status of the board
        /// </summary>
        public BoardStatus BoardStatus
        {
            get { return _boardStatus; }
            set
            {
                if (value == _boardStatus)
                {
                    return;
                }

                _boardStatus = value;
                RaisePropertyChanged(nameof(BoardStatus));
            }
        }

        private string _orderNumber;

        /// <summary>
        ///     The current KSK order
        /// </summary>
        public string OrderNumber
        {
            get { return _orderNumber; }
            set
            {
                if (value == _orderNumber)
                {
                    return;
                }

                _orderNumber = value;
                RaisePropertyChanged(nameof(OrderNumber));
            }
        }

        private string _orderType;

        /// <summary>
        ///     The current KSK order type
        /// </summary>
        public string OrderType
        {
            get { return _orderType; }
            set
            {
                if (value == _orderType)
                {
                    return;
                }

                _orderType = value;
                RaisePropertyChanged(nameof(OrderType));
            }
        }

        private string _username;

        /// <summary>
        ///     The name of the current operator
        /// </summary>
        public string Username
        {
            get { return _username; }
            set
            {
                if (value == _username)
                {
                    return;
                }

                _username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

        private Board _currentBoard;

        /// <summary>
        ///     The current board
        /// </summary>
        public Board CurrentBoard
        {
            get { return _currentBoard; }
            set
            {
                if (value == _currentBoard)
                {
                    return;
                }

                _currentBoard = value;
                RaisePropertyChanged(nameof(CurrentBoard));
            }
        }

        private TestType _type;

        /// <summary>
        ///     Type of the current test
        /// </summary>
        public TestType Type
        {
            get { return _type; }
            set
            {
                if (value == _type)
                {
                    return;
                }

                _type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }

        /// <summary>
        /// Id of the test last started; UpdateChangedClips compares it with the id of each update
        /// to tell whether the update belongs to the test on display.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Number of clips in Missing, Dangerous or NotMachanical state: counted from scratch in
        /// UpdateAllClips and adjusted step by step in UpdateChangedClips; changing it raises no
        /// notification.
        /// </summary>
        public int ClipCountNio { get; private set; }
        
        /// <summary>
        /// When true, UpdateAllClips subscribes to each clip model's SimulationRequested and
        /// forwards it through this view model's SimulationRequested event.
        /// </summary>
        public bool SimulationEnabled { get; private set; }

        #endregion Properties

        #region Events

        /// <summary>
        ///     Fires when the test was started
        /// </summary>
        public event EventHandler TestStarted;

        private void onTestStarted()
        {
            TestStarted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Fires when the test was changed
        /// </summary>
        public event EventHandler<TestChangedEventArgs> TestChanged;

        private void onTestChanged(IEnumerable<ClipStatusViewModel> clips)
        {
            // The event carries the clip models built from the update itself, not the merged
            // entries held in Clips.
            TestChanged?.Invoke(this, new TestChangedEventArgs(clips));
        }

        /// <summary>
        ///     Fires when the test was finished
        /// </summary>
        public event EventHandler TestFinished;

        private void onTestFinished()
        {
            TestFinished?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Fires when the test was aborted
        /// </summary>
        public event EventHandler TestAborted;

        private void onTestAborted()
        {
            TestAborted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Fires when the test time was changed
        /// </summary>
        public event EventHandler TestTimeChanged;

        private void onTestTimeChanged()
        {
            TestTimeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     Fires when a tests state sync is requested
        /// </summary>
        public event EventHandler<DataExchangeEventArgs> SyncTestRequested;

        protected void OnSyncTestRequested(DataExchangeEventArgs e)
        {
            // Raised by the sync check in UpdateChangedClips with a DataContainer holding
            // ProcessActions.SyncTest and a serialized, newly constructed SyncMessage.
            SyncTestRequested?.Invoke(this, e);
        }
        
        /// <summary>
        ///     Fires when a fail clip is simulated
        /// </summary>
        public event EventHandler<DataExchangeEventArgs> SimulationRequested;
        protected void OnSimulationRequested(DataExchangeEventArgs e)
        {
            SimulationRequested?.Invoke(this, e);
        }
        #endregion Events

        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        public CliptestViewModel(OperatorStateViewModel state, int visuRefreshRate, bool syncCheckDisbaled, IEnumerable<ClipStateStyleViewModel> styles, bool simulationEnabled)
        {
            Clips = new ObservableItemCollection<ClipStatusViewModel>();
            // The countdown timer ticks every second on a thread-pool thread and is created
            // stopped; only StartTest starts it.
            _updateElapsedTimeTimer = new Timer(TimeSpan.FromSeconds(1));
            _updateElapsedTimeTimer.Elapsed += statusUpdateTimer_Elapsed;
            _updateElapsedTimeTimer.AutoReset = true;

            // The queue must exist before StartProcessingTestMessages runs, because the consumer
            // task reads it as soon as it starts.
            _testMessages = new BlockingCollection<DataContainer>();
            StartProcessingTestMessages();

            State = state;
            VisuRefreshRate = visuRefreshRate;
            _syncCheckDisabled = syncCheckDisbaled;
            _styles = styles;
            SimulationEnabled = simulationEnabled;
        }

        /// <summary>
        ///     Constructor for designtime
        /// </summary>
        public CliptestViewModel()
        {
            // Outside the designer this constructor throws, so it only serves to render the view
            // at design time; it creates no timer and fills the style list with defaults for five
            // clip states.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                throw new Exception($"[{GetType()}] this constructor is only for design time");
            }

            Clips = new ObservableItemCollection<ClipStatusViewModel>();
            State = new OperatorStateViewModel();
            _testMessages = new BlockingCollection<DataContainer>();
            _styles = new List<ClipStateStyleViewModel>
            {
                new ClipStateStyleViewModel( $"{ClipTestState.Ok}", $"{ClipTestState.Ok}", RowStyle.GetOkDefaults(),  ClipTestState.Ok),
                new ClipStateStyleViewModel( $"{ClipTestState.GroupOk}", $"{ClipTestState.GroupOk}", RowStyle.GetGroupOkDefaults(),  ClipTestState.GroupOk),
                new ClipStateStyleViewModel( $"{ClipTestState.Missing}", $"{ClipTestState.Missing}", RowStyle.GetMissingDefaults(),  ClipTestState.Missing),
                new ClipStateStyleViewModel( $"{ClipTestState.NeedlessPressed}", $"{ClipTestState.NeedlessPressed}", RowStyle.GetNeedlessDefaults(),  ClipTestState.NeedlessPressed),
                new ClipStateStyleViewModel( $"{ClipTestState.Unconfigured}", $"{ClipTestState.Unconfigured}", RowStyle.GetUnconfiguredDefaults(),  ClipTestState.Unconfigured)
            };
            SimulationEnabled = false;
            StartProcessingTestMessages();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Enqueues the message and returns at once; the background task handles it later, after
        /// every message queued before it.
        /// </summary>
        public void AddTestMessage(DataContainer message)
        {
            _testMessages.Add(message);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Rebuilds the display from a full test snapshot. For a Created or Running test the
        /// elapsed time is the whole seconds between SyncTimestamp and StartTime: a start at
        /// 10:00:00 synced at 10:00:45.7 gives 45, so a 120 s timeout resumes counting at 75 s.
        /// Other statuses are ignored.
        /// </summary>
        private void ProcessTestSyncMessage(SyncMessage syncMessage)
        {
            Test test = syncMessage.Test;
            switch (test.Status)
            {
                case TestStatus.Running:
                case TestStatus.Created:
                    {
                        StartTest(test, (int)(syncMessage.SyncTimestamp-test.StartTime).TotalSeconds);
                        Logger.Log(LogLevels.Info,
                            $"SyncStart {test.Type} at {test.StartTime} with Board: {test.Board.Title} Variant: {test.KSK?.Variant?.Name}");
                        break;
                    }
                case TestStatus.Finished:
                case TestStatus.Canceled:
                    {
                        // A Finished or Canceled test not in live mode is first loaded through
                        // StartTest with elapsed time equal to its timeout, so board, clips and
                        // state are filled and the remaining time starts at zero; FinishTest then
                        // stops the timer and applies the final result.
                        if (!test.LiveMode)
                        {
                            StartTest(test, test.Timeout);
                        }
                        // The shown duration comes from the snapshot's finish and start times.
                        State.ElapsedTime = test.FinishTime - test.StartTime;
                        FinishTest(test);
                        Logger.Log(LogLevels.Info,
                            $"SyncFinish {test.Type} started at {test.StartTime} with Result {test.Result}");
                        break;
                    }
            }
        }

        /// <summary>
        /// Consumer loop of the background task. Each message is deserialized according to its
        /// ProcessAction and passed to the matching method; Update and TestStarted are both handled
        /// as clip updates.
        /// </summary>
        private void ProcessTestMessage()
        {
            try
            {
                // The outer loop runs until adding is marked complete on the queue, so after a
                // failed message breaks the inner foreach, consumption resumes with a fresh
                // enumeration of the remaining messages.
                while (!_testMessages.IsAddingCompleted)
                {
                    var count = 0;
                    // GetConsumingEnumerable blocks until a message arrives and removes each one
                    // it yields; cancelling the token throws OperationCanceledException, which
                    // reaches the outer catch and ends the task.
                    foreach (var message in _testMessages.GetConsumingEnumerable(_testMessagesCancellationTokenSource.Token))
                    {
                        try
                        {
                            count++;
                            switch (message.ProcessAction)
                            {
                                case ProcessActions.SyncTest:
                                    {
                                        var syncMessage = Helper.Deserialize<SyncMessage>(message.Data);
                                        ProcessTestSyncMessage(syncMessage);
                                        break;
                                    }
                                case ProcessActions.Start:
                                    {
                                        var test = Helper.Deserialize<Test>(message.Data);
                                        StartTest(test);
                                        Logger.Log(LogLevels.Trace,
                                            $"Start {test.Type} at {test.StartTime} with Board: {test.Board.Title} Ordernumber: {test.KSK?.Name} Id: {test.Id}");
                                        break;
                                    }
                                case ProcessActions.Update:
                                    {
                                        var testUpdate = Helper.Deserialize<TestUpdate>(message.Data);
                                        UpdateTest(testUpdate);
                                        break;
                                    }
                                case ProcessActions.Finish:
                                    {
                                        var test = Helper.Deserialize<Test>(message.Data);
                                        FinishTest(test);
                                        Logger.Log(LogLevels.Trace,
                                            $"Finish {test.Type} started at: {test.StartTime} with Result: {test.Result} and Id: {test.Id}");
                                        break;
                                    }
                                case ProcessActions.TestStarted:
                                    {
                                        var testUpdate = Helper.Deserialize<TestUpdate>(message.Data);
                                        UpdateTest(testUpdate);
                                        break;
                                    }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(LogLevels.Error,
                                $"Error processing test message with process action = {message.ProcessAction}",
                                ex);
                            // The failed message has already been taken from the queue, so it is
                            // not retried; the break only ends this enumeration.
                            break;
                        }
                    }

                    // count is the number of messages taken during the enumeration that just
                    // ended, the failed one included.
                    Logger.Log(LogLevels.Info, $"Processed {count} messages from buffer with {_testMessages.Count} messages");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        /// <summary>
        /// Starts the single consumer task; the token is also passed to StartNew, so a source
        /// cancelled before the task starts keeps it from running at all.
        /// </summary>
        private void StartProcessingTestMessages()
        {
            _testMessagesCancellationTokenSource = new CancellationTokenSource();
            Task.Factory.StartNew(ProcessTestMessage, _testMessagesCancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancels and releases the consumer's token; a second call does nothing, since the source
        /// has been set to null.
        /// </summary>
        private void StopProcessingTestMessages()
        {
            _testMessagesCancellationTokenSource?.Cancel();
            _testMessagesCancellationTokenSource?.Dispose();
            _testMessagesCancellationTokenSource = null;
        }

        /// <summary>
        /// Shows a newly started test; elapsedSeconds shortens the countdown for a test already in
        /// progress. A null test only logs a warning, any other exception is logged as fatal and
        /// not rethrown, and the duration is logged in every case.
        /// </summary>
        public void StartTest(Test test, int elapsedSeconds = 0)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                if (test == null)
                {
                    Logger.Log(LogLevels.Warn, "Error starting test - Argument test is null");
                    return;
                }
                Id = test.Id;
                // The previous countdown is halted before the new values are applied; it is
                // restarted below only when the new test has a timeout.
                _updateElapsedTimeTimer?.Stop();

                // These properties are bound to the view, so they are set on the UI thread with
                // Send priority through a blocking Invoke; with no application dispatcher the same
                // action runs on the calling thread.
                Action action = () =>
                {
                    CurrentBoard = test.Board;
                    BoardStatus = test.Board.Status;
                    OrderNumber = test.KSK?.Name;
                    OrderType = test.KSK?.Variant?.KSKType?.Name ?? test.KSK?.Variant?.Name;
                    Username = test.Operator;
                    VariantParameters = test.KSK?.Variant?.Parameters;
                    State.Timeout = TimeSpan.FromSeconds(test.Timeout);
                    // Timeout 120 with 45 elapsed gives 75 s; a negative result, when elapsed
                    // exceeds the timeout, is raised to zero on the first timer tick.
                    State.RemainingTime = TimeSpan.FromSeconds(test.Timeout - elapsedSeconds);
                    State.TestState = test.Status;
                    State.StartTime = test.StartTime;
                    Type = test.Type;
                    Result = test.Result;
                };

                if (Application.Current?.Dispatcher == null)
                {
                    action();
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, action);
                }

                // This must follow the action above: UpdateAllClips builds each clip model with
                // the Type property, which the action has just set to the new test's type.
                UpdateAllClips(test.Board.Clips);
                
                // A timeout of zero or less leaves the countdown stopped.
                if (test.Timeout > 0)
                {
                    _updateElapsedTimeTimer.Start();
                }
                onTestStarted();
                string msg =
                    $"Starting {Helper.GetEnumDescription(test.Type)} on board '{test.Board.Title}'";
                Logger.Log(LogLevels.Trace, msg);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Info, $"{nameof(StartTest)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Merges a partial clip update into Clips. The models are built with the Type of the test
        /// on display, merged by clip id, and then sent with the TestChanged event.
        /// </summary>
        public void UpdateTest(TestUpdate testUpdate)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                var newClipsModels = testUpdate.Clips
                    .Select(c => new ClipStatusViewModel(c, Type, _styles)).ToList();
                UpdateChangedClips(newClipsModels, testUpdate.TestStatus, testUpdate.TestId);
                onTestChanged(newClipsModels);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Info, $"{nameof(UpdateTest)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Shows a test's final state and result; exceptions are logged as fatal and not rethrown.
        /// Unlike StartTest it leaves Timeout and StartTime as they are and sets the remaining time
        /// to zero.
        /// </summary>
        public void FinishTest(Test test)
        {
            var sw = new Stopwatch();
            sw.Start();
            try
            {
                _updateElapsedTimeTimer?.Stop();
                // The shown board's id must be read before the action below replaces CurrentBoard;
                // with no board shown the value is Guid.Empty.
                var boardId = CurrentBoard?.Id ?? Guid.Empty;

                Action action = () =>
                {
                    CurrentBoard = test.Board;
                    BoardStatus = test.Board.Status;
                    OrderNumber = test.KSK?.Name;
                    OrderType = test.KSK?.Variant?.KSKType?.Name ?? test.KSK?.Variant?.Name;
                    Username = test.Operator;
                    VariantParameters = test.KSK?.Variant?.Parameters;
                    State.TestState = test.Status;
                    State.RemainingTime = TimeSpan.Zero;
                    Type = test.Type;
                    Result = test.Result;
                };
                if (Application.Current?.Dispatcher == null)
                {
                    action();
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, action);
                }

                // A different board, or any clip still Unconfigured, causes a full rebuild of
                // Clips; otherwise the final clip states are merged by id into the existing
                // entries and ClipCountNio is adjusted from its current value.
                if (boardId != test.Board.Id || test.Board.Clips.Any(c => c.TestState == ClipTestState.Unconfigured))
                {
                    UpdateAllClips(test.Board.Clips);
                }
                else
                {
                    UpdateChangedClips(test.Board.Clips, test.Status, test.Id);
                }
                
                Logger.Log(LogLevels.Info, $"Test with {Clips.Count} clips finished!");
                onTestFinished();

                string msg = $"Finishing {Helper.GetEnumDescription(test.Type)} on board '{test.Board.Title}' with result '{Helper.GetEnumDescription(test.Result)}'";
                Logger.Log(LogLevels.Trace, msg);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
            finally
            {
                sw.Stop();
                Logger.Log(LogLevels.Info, $"{nameof(FinishTest)} - Duration: {sw.Elapsed}");
            }
        }

        /// <summary>
        /// Timer tick, run on a thread-pool thread. The remaining time drops by one second and is
        /// held at zero: 2 s becomes 1 s, then 0 s; the next tick finds zero, stops the timer, and
        /// still raises TestTimeChanged once more with zero.
        /// </summary>
        private void statusUpdateTimer_Elapsed(object sender, EventArgs e)
        {
            if (State.RemainingTime.Equals(TimeSpan.Zero))
            {
                _updateElapsedTimeTimer?.Stop();
            }

            State.RemainingTime = State.RemainingTime.Subtract(TimeSpan.FromSeconds(1));
            if (State.RemainingTime < TimeSpan.Zero)
            {
                State.RemainingTime = TimeSpan.Zero;
            }

            onTestTimeChanged();
        }

        /// <summary>
        /// Replaces the whole clip list with models built with the current Type. If the lock on
        /// Clips is not gained within 5000 ms, only a warning is logged and nothing changes; other
        /// exceptions are logged as warnings, and the lock is released in every case.
        /// </summary>
        private void UpdateAllClips(IEnumerable<Clip> clips)
        {
            if (Monitor.TryEnter(Clips, 5000))
            {
                try
                {
                    var newClipsModels = clips.ToList().Select(c => new ClipStatusViewModel(c, Type, _styles))
                        .ToList();
                    // Notifications stay suspended while the list is swapped and are resumed at
                    // the end of this method, either at once or after the refresh delay.
                    Clips.SuspendNotifications();
                    // The handler is taken off the old models and put on the new ones, so the
                    // replaced models no longer forward requests and every new model does.
                    if (SimulationEnabled)
                    {
                        foreach (var clipToRemove in Clips)
                        {
                            clipToRemove.SimulationRequested -= Clip_SimulationRequested;
                        }

                        foreach (var newClip in newClipsModels)
                        {
                            newClip.SimulationRequested += Clip_SimulationRequested;
                        }
                    }
                    // The collection is bound to the view, so clearing and refilling it run on the
                    // UI thread whenever a dispatcher exists.
                    if (Application.Current?.Dispatcher == null)
                    {
                        Clips.Clear();
                        Clips.AddRange(newClipsModels);
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Clips.Clear();
                            Clips.AddRange(newClipsModels);
                        });
                    }

                    // The count starts over here, so later adjustments in UpdateChangedClips start
                    // from the freshly loaded states.
                    ClipCountNio = newClipsModels.Count(c =>
                        c.TestState == ClipTestState.Missing || c.TestState == ClipTestState.Dangerous ||
                        c.TestState == ClipTestState.NotMachanical);

                    // Receiving clip data means the test is live: Created becomes Running. Canceled
                    // becomes Finished so the display leaves the aborted state.
                    switch (State.TestState)
                    {
                        case TestStatus.Created:
                            State.TestState = TestStatus.Running;
                            break;
                        
                        case TestStatus.Canceled:
                            State.TestState = TestStatus.Finished;
                            break;
                        
                        default:
                            break;
                    }
                    
                    // While a delayed Notify is pending, the collection is left suspended and that
                    // Notify resumes it. With VisuRefreshRate above zero a new Notify delays the
                    // resume by that many milliseconds; otherwise notifications resume at once.
                    if (!_blocking)
                    {
                        if (VisuRefreshRate > 0)
                        {
                            Task.Factory.StartNew(Notify);
                        }
                        else
                        {
                           if (Application.Current?.Dispatcher == null)
                            {
                                Clips.ResumeNotifications();
                            }
                            else
                            {
                                Application.Current.Dispatcher.Invoke(() => { Clips.ResumeNotifications(); });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Warn, ex);
                }
                finally
                {
                    Monitor.Exit(Clips);
                }
            }
            else
            {
                Logger.Log(LogLevels.Warn, "Lock timeout in UpdateAllClips");
            }
        }

        /// <summary>
        /// Passes a clip's simulation request on unchanged to this view model's SimulationRequested
        /// subscribers.
        /// </summary>
        private void Clip_SimulationRequested(object sender, DataExchangeEventArgs e)
        {
            OnSimulationRequested(e);
        }

        /// <summary>
        /// Converts raw clips to models with the current Type and merges them; a failure while
        /// converting is logged as a warning.
        /// </summary>
        private void UpdateChangedClips(IEnumerable<Clip> newClips, TestStatus status, Guid testId)
        {
            try
            {
                var newClipsModels = newClips.ToList().Select(c => new ClipStatusViewModel(c, Type, _styles))
                    .ToList();
                UpdateChangedClips(newClipsModels, status, testId);

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Warn, ex);
            }
        }
        /// <summary>
        /// Merges updated clips into Clips by id and keeps ClipCountNio in step. A lock timeout
        /// logs a warning and applies nothing; other exceptions are logged as fatal, and the lock
        /// is released in every case.
        /// </summary>
        private void UpdateChangedClips(IEnumerable<ClipStatusViewModel> newClips, TestStatus status, Guid testId)
        {
            if (Monitor.TryEnter(Clips, 5000))
            {
                try
                {
                    Clips.SuspendNotifications();
                   
                        foreach (var newClip in newClips)
                        {
                            // A linear search per updated clip, so merging m clips into a list of
                            // n takes about m times n comparisons.
                            var oldClip = Clips.FirstOrDefault(c => c.Id.Equals(newClip.Id));
                            if (oldClip != null)
                            {
                                var index = Clips.IndexOf(oldClip);
                                var newOldClip = Clips[index];
                                // ClipCountNio rises by one for each update into a failing state.
                                // A switch between Ok and GroupOk, in either direction, and any
                                // change into GroupOk leave it alone, and every other change
                                // lowers it by one: an existing Missing clip reported as Ok takes
                                // 3 to 2.
                                if (newClip.TestState == ClipTestState.Missing ||
                                    newClip.TestState == ClipTestState.Dangerous ||
                                    newClip.TestState == ClipTestState.NotMachanical)
                                {
                                    ClipCountNio++;
                                }
                                else
                                {
                                    if (newOldClip.TestState == ClipTestState.Ok &&
                                        newClip.TestState == ClipTestState.GroupOk)
                                    {
                                        //do nothing - bridge logic
                                    }
                                    else
                                    {
                                        if (newOldClip.TestState == ClipTestState.GroupOk &&
                                            newClip.TestState == ClipTestState.Ok)
                                        {
                                            //do nothing - bridge logic
                                        }
                                        else
                                        {
                                            if (newClip.TestState != ClipTestState.GroupOk)
                                                ClipCountNio--;
                                        }
                                    }
                                }

                                // The existing model is kept and only its TestState changes;
                                // writing it back at the same index replaces the entry in the
                                // collection.
                                if (Application.Current?.Dispatcher == null)
                                {
                                    newOldClip.TestState = newClip.TestState;
                                    Clips[index] = newOldClip;
                                }
                                else
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        newOldClip.TestState = newClip.TestState;
                                        Clips[index] = newOldClip;
                                    });
                                }
                            }
                            else
                            {
                               
                                    // A clip id not yet in the list is appended, and the count
                                    // moves by the same rule without the Ok/GroupOk exceptions: a
                                    // failing state adds one, GroupOk leaves it, and any other
                                    // state subtracts one.
                                    if (Application.Current?.Dispatcher == null)
                                        Clips.Add(newClip);
                                    else
                                        Application.Current.Dispatcher.Invoke(() => Clips.Add(newClip));
                                    if (newClip.TestState == ClipTestState.Missing ||
                                        newClip.TestState == ClipTestState.Dangerous ||
                                        newClip.TestState == ClipTestState.NotMachanical)
                                    {
                                        ClipCountNio++;
                                    }
                                    else
                                    {
                                        if (newClip.TestState != ClipTestState.GroupOk)
                                            ClipCountNio--;
                                    }
                                
                            }
                        }
                    

                    // Same status transitions as in UpdateAllClips.
                    switch (State.TestState)
                    {
                        case TestStatus.Created:
                            State.TestState = TestStatus.Running;
                            break;
                        
                        case TestStatus.Canceled:
                            State.TestState = TestStatus.Finished;
                            break;
                        
                        default:
                            break;
                    }

                    // Only Running updates are checked, and only while sync checks are enabled.
                    // Because && binds tighter than ||, a sync is requested when the shown state
                    // differs from Running and is not Finished, when the update has another test
                    // id, or when ClipCountNio is below 1; a Running update for the shown test
                    // with a count of 0 triggers one.
                    if (status == TestStatus.Running && !_syncCheckDisabled)
                    {
                        if (State.TestState != status && State.TestState != TestStatus.Finished ||
                            Id != testId ||
                            ClipCountNio < 1)
                        {
                            // The suffix is added whenever ClipCountNio is 1 or less.
                            var additional = ClipCountNio > 1 ? string.Empty : " (no missing clips but test running)";
                            Logger.Log(LogLevels.Error,
                                $"Current Test is out of sync{additional}. Requesting test sync from service.");
                            OnSyncTestRequested(new DataExchangeEventArgs(
                                new DataContainer(ProcessActions.SyncTest, Helper.Serialize(new SyncMessage()))));
                        }
                    }


                    // Notifications resume by the same rule as in UpdateAllClips.
                    if (!_blocking)
                    {
                        if (VisuRefreshRate > 0)
                        {
                            Task.Factory.StartNew(Notify);
                        }
                        else
                        {
                            if (Application.Current?.Dispatcher == null)
                            {
                                Clips.ResumeNotifications();
                            }
                            else
                            {
                                Application.Current.Dispatcher.Invoke(() => { Clips.ResumeNotifications(); });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Fatal, ex);
                }
                finally
                {
                    Monitor.Exit(Clips);
                }
            }
            else
            {
                Logger.Log(LogLevels.Warn, $"Lock timeout in UpdateClips for test id {testId}");
            }
        }

        /// <summary>
        /// Resumes collection notifications after VisuRefreshRate milliseconds, so clip updates
        /// arriving within that window reach the view as one refresh; _blocking stays set for the
        /// whole wait.
        /// </summary>
        private async void Notify()
        {
            // Set before the delay, so updates arriving during the wait start no further Notify.
            _blocking = true;
            await Task.Delay(VisuRefreshRate);
            // The lock is taken here, off the UI thread, and only the resume runs on the UI
            // thread: an update holds the lock while it waits for the UI thread, so the UI thread
            // must never wait for the lock.
            {
                if (Monitor.TryEnter(Clips, 5000))
                {
                    try
                    {
                        if (Application.Current?.Dispatcher == null)
                            Clips.ResumeNotifications();
                        else
                            Application.Current.Dispatcher.Invoke(() => Clips.ResumeNotifications());
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Fatal, ex);
                    }
                    finally
                    {
                        Monitor.Exit(Clips);
                        // The flag is cleared only after the resume, and only then can the next
                        // update schedule another delayed refresh.
                        _blocking = false;
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Warn, "Lock timeout in Notify");
                }
            }
        }

        /// <summary>
        /// Shows the test as canceled: the countdown stops, the remaining time becomes zero and
        /// TestAborted is raised, while Clips and ClipCountNio stay as they are. A later clip
        /// update turns the Canceled state into Finished.
        /// </summary>
        public void AbortTest()
        {
            _updateElapsedTimeTimer?.Stop();
            Action action = () =>
            {
                if (CurrentBoard != null)
                {
                    // A board that was ClipTestFinished is shown as OK, any other as Unknown; with no board the
                    // status is unknown.
                    BoardStatus = CurrentBoard.Status == BoardStatus.ClipTestFinished ? BoardStatus.OK : BoardStatus.Unknown;
                }
                else
                {
                    BoardStatus = BoardStatus.Unknown;
                }
                State.TestState = TestStatus.Canceled;
                State.RemainingTime = TimeSpan.Zero;
            }; 
            if (Application.Current?.Dispatcher == null)
            {
                action();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, action);
            }
            
            onTestAborted();
        }

        /// <summary>
        /// Stops only the countdown and keeps the remaining time; only StartTest starts the timer
        /// again, using the remaining time it computes.
        /// </summary>
        public void Pause()
        {
            _updateElapsedTimeTimer?.Stop();
        }

        #endregion Private Methods

        #region IDisposable implementation
        /// <summary>
        ///     Does the actual disposing
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_updateElapsedTimeTimer != null)
                {
                    _updateElapsedTimeTimer.Stop();
                    _updateElapsedTimeTimer.Elapsed -= statusUpdateTimer_Elapsed;
                    _updateElapsedTimeTimer.Dispose();
                }

                // The consumer task is cancelled before the queue it reads from is disposed.
                StopProcessingTestMessages();

                _testMessages?.Dispose();
                _testMessages = null;
            }

            // Set also when disposing is false; in that case this flag is the only thing that
            // changes.
            _disposed = true;
        }
        #endregion IDisposable implementation
    }
}
