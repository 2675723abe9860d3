/*
 * Drives the live display of one clip test at a time from messages handed in through
 * AddTestMessage. A background task started by the constructor drains a blocking queue,
 * deserializes each message by its process action and routes it to StartTest, UpdateTest,
 * FinishTest or the sync handling. Those methods set the bound properties on the WPF dispatcher,
 * then rebuild or patch Clips under a Monitor lock on that collection. Change notifications stay
 * suspended until they are resumed at once or, with a positive VisuRefreshRate, after a delay in
 * Notify. A one-second dispatcher timer counts State.RemainingTime down while a test with a
 * timeout runs, and Dispose stops the timer and the consumer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.GUI.Converters;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using Telerik.Windows.Data;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// Besides the bound properties, each instance owns a message queue with its consumer task and
    /// a countdown timer, which Dispose releases.
    /// </summary>
    public class CliptestViewModel : PageViewModelBase
    {
        #region Variables
        /// <summary>
        /// Hand-off between producers calling AddTestMessage on any thread and the single consumer
        /// loop in ProcessTestMessage.
        /// </summary>
        private BlockingCollection<DataContainer> _testMessages;
        /// <summary>
        /// Cancels the consumer's blocking wait on the queue; a new source is created on each
        /// start, and it is set to null once stopped.
        /// </summary>
        private CancellationTokenSource _testMessagesCancellationTokenSource;
        /// <summary>
        /// Runs on the application dispatcher at Send priority, so its Tick handler can change
        /// State directly on the UI thread.
        /// </summary>
        private DispatcherTimer _updateElapsedTimeTimer;
        /// <summary>
        /// True while a Notify call is waiting out its delay; clip updates made meanwhile leave
        /// notifications suspended, so that single pending Notify resumes them all.
        /// </summary>
        private bool _blocking;
        /// <summary>
        /// When true, UpdateChangedClips never compares the incoming test against the shown one and
        /// never requests a TestSync.
        /// </summary>
        private bool _syncCheckDisabled;
        #endregion

        #region Properties
        /// <summary>
        /// Delay in milliseconds before suspended clip notifications are resumed; zero or less
        /// resumes them right after each update.
        /// </summary>
        public int VisuRefreshRate { get; set; }

        /// <summary>
        /// Gets or sets the clips. Each clip shows its current test state and the result. The State of the last test may (or may not) be different from the current test state.
        /// </summary>
        /// <value>
        /// The clips.
        /// </value>
        private ObservableItemCollection<ClipStatusViewModel> _clips;
        /// <summary>
        /// The instance also serves as the Monitor lock object in UpdateAllClips,
        /// UpdateChangedClips and Notify, so those three serialize on whatever collection is
        /// assigned here.
        /// </summary>
        public ObservableItemCollection<ClipStatusViewModel> Clips
        {
            get { return _clips; }
            set
            {
                if (value == _clips) return;
                _clips = value;
                RaisePropertyChanged(nameof(Clips));
            }
        }

        private TestResult _result;
        public TestResult Result
        {
            get { return _result; }
            set
            {
                if (value == _result) return;
                _result = value;
                RaisePropertyChanged(nameof(Result));
            }
        }

        private OperatorStateViewModel _state;
        public OperatorStateViewModel State
        {
            get { return _state; }
            set
            {
                if (value == _state) return;
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        private BoardStatus _boardStatus;
        public BoardStatus BoardStatus
        {
            get { return _boardStatus; }
            set
            {
                if (value == _boardStatus) return;
                _boardStatus = value;
                RaisePropertyChanged(nameof(BoardStatus));
            }
        }

        private string _orderNumber;
        public string OrderNumber
        {
            get
            {
                return _orderNumber;
            }
            set
            {
                if (value == _orderNumber)
                    return;

                _orderNumber = value;
                RaisePropertyChanged(nameof(OrderNumber));
            }
        }

        private string _orderType;
        public string OrderType
        {
            get
            {
                return _orderType;
            }
            set
            {
                if (value == _orderType)
                    return;

                _orderType = value;
                RaisePropertyChanged(nameof(OrderType));
            }
        }

        private string _username;
        public string Username
        {
            get { return _username; }
            set
            {
                if (value == _username) return;
                _username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

        private Board _currentBoard;
        public Board CurrentBoard
        {
            get { return _currentBoard; }
            set
            {
                // Compared by reference, so a newly deserialized board with the same content still
                // raises a change.
                if (ReferenceEquals(value, _currentBoard)) return;
                _currentBoard = value;
                RaisePropertyChanged(nameof(CurrentBoard));
            }
        }

        private TestType _type;
        public TestType Type
        {
            get { return _type; }
            set
            {
                if (value == _type)
                    return;
                _type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }
        
        /// <summary>
        /// Id of the test last passed to StartTest; the sync check in UpdateChangedClips compares
        /// incoming test ids against it.
        /// </summary>
        public Guid Id { get; private set; }
        /// <summary>
        /// Set by UpdateAllClips to the number of clips in TestOk, TestNok or Aborted, then raised
        /// or lowered per clip by UpdateChangedClips; a value below 1 during a running test
        /// triggers a sync request.
        /// </summary>
        public int ClipCountNio { get; private set; }
        #endregion

        #region Events
        public event EventHandler TestStarted;
        private void onTestStarted()
        {
            TestStarted?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<TestChangedEventArgs> TestChanged;
        private void onTestChanged(IEnumerable<ClipStatusViewModel> clips)
        {
            // Receives the view models built from the update message, not the entries held in
            // Clips.
            TestChanged?.Invoke(this, new TestChangedEventArgs(clips));
        }

        public event EventHandler TestFinished;
        private void onTestFinished()
        {
            TestFinished?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler TestAborted;
        private void onTestAborted()
        {
            TestAborted?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler TestTimeChanged;

        private void onTestTimeChanged()
        {
            TestTimeChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Needs a running WPF application, since both the timer and every UI update use
        /// Application.Current.Dispatcher; the consumer task starts here, so messages can be queued
        /// as soon as construction ends.
        /// </summary>
        public CliptestViewModel(OperatorStateViewModel state, int visuRefreshRate, bool syncCheckDisbaled)
        {
            Clips = new ObservableItemCollection<ClipStatusViewModel>();

            _updateElapsedTimeTimer = new DispatcherTimer(DispatcherPriority.Send, Application.Current.Dispatcher)
            {
                // Erzeugt ein Event, mit dem man via Databinding die abgelaufene Prüfzeit „live“ anzeigen kann
                Interval = TimeSpan.FromSeconds(1)
            };
            _updateElapsedTimeTimer.Tick += statusUpdateTimer_Tick;

            _testMessages = new BlockingCollection<DataContainer>();
            StartProcessingTestMessages();

            State = state;
            VisuRefreshRate = visuRefreshRate;
            _syncCheckDisabled = syncCheckDisbaled;
        }

        /// <summary>
        /// Constructor for xaml design-time
        /// </summary>
        public CliptestViewModel()
        {
            // Outside the designer this constructor throws; the timer is left null in a
            // design-time instance.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                throw new Exception($"[{GetType()}] this constructor is only for design time");
            }

            Clips = new ObservableItemCollection<ClipStatusViewModel>();
            State = new OperatorStateViewModel();
            _testMessages = new BlockingCollection<DataContainer>();
            StartProcessingTestMessages();
        }
        #endregion

        #region Methods (Public + Internal)
        public void AddTestMessage(DataContainer message)
        {
            // Only enqueues and returns; processing happens on the consumer task. Must not be
            // called after disposal, because the queue is then set to null.
            _testMessages.Add(message);
        }

        private void ProcessTestSyncMessage(SyncMessage syncMessage)
        {
            // Rebuilds the display from a full snapshot of the test sent in reply to a sync
            // request; statuses other than the four handled are ignored.
            Test test = syncMessage.Test;

            switch (test.Status)
            {
                case TestStatus.Initialized:
                case TestStatus.Running:
                    // Elapsed time is the whole seconds between test start and sync timestamp, so
                    // with a 120 s timeout and a sync 45.7 s after start, StartTest gets 45 and
                    // shows 75 s remaining.
                    StartTest(test, (int)(syncMessage.SyncTimestamp - test.StartTime).TotalSeconds);
                    Logger.Log(LogLevels.Trace, $"SyncStart {test.Type} at {test.StartTime} with Board: {test.Board.Title} Variant: {test.KSK?.Variant?.Name}");
                    break;
                case TestStatus.Finished:
                case TestStatus.Canceled:
                    // For a test not shown live, StartTest first fills board and clips; passing
                    // the full timeout as elapsed time makes the remaining time come out as zero.
                    if (!test.LiveMode)
                    {
                        StartTest(test, test.Timeout);
                    }
                    // Set before FinishTest because FinishTest does not touch the elapsed time.
                    State.ElapsedTime = test.FinishTime - test.StartTime;
                    FinishTest(test);
                    Logger.Log(LogLevels.Trace, $"SyncFinish {test.Type} started at {test.StartTime} with Result {test.Result}");
                    break;
            }
        }

        /// <summary>
        /// Asynchronous task to prevent update lag on test resumption
        /// </summary>
        private void ProcessTestMessage()
        {
            try
            {
                // The loop never ends while the token is live: the inner foreach blocks waiting
                // for items, and when it is left after a failed message this outer loop starts a
                // new enumeration. Cancelling the token makes the enumeration throw, which the
                // outer catch logs, ending the task.
                while (!_testMessages.IsAddingCompleted)
                {
                    // Counts messages taken by the current enumeration, including one that failed.
                    int counter = 0;
                    foreach (DataContainer message in _testMessages.GetConsumingEnumerable(_testMessagesCancellationTokenSource.Token))
                    {
                        try
                        {
                            counter++;

                            switch (message.ProcessAction)
                            {
                                case ProcessActions.TestSync:
                                    // Sync snapshots go through ProcessTestSyncMessage, which may
                                    // start and finish the test in one go.
                                    SyncMessage syncMessage = Helper.Deserialize<SyncMessage>(message.Data);
                                    ProcessTestSyncMessage(syncMessage);
                                    break;
                                case ProcessActions.TestStart:
                                    Test test = Helper.Deserialize<Test>(message.Data);

                                    StartTest(test);
                                    Logger.Log(LogLevels.Info, $"Start {test.Type} at {test.StartTime} with Board: {test.Board.Title} Ordernumber: {test.KSK?.Name} Id: {test.Id}");
                                    break;
                                case ProcessActions.TestUpdate:
                                    TestUpdate testUpdate = Helper.Deserialize<TestUpdate>(message.Data);

                                    UpdateTest(testUpdate);
                                    break;
                                case ProcessActions.TestFinish:
                                    Test finishedTest = Helper.Deserialize<Test>(message.Data);

                                    FinishTest(finishedTest);
                                    Logger.Log(LogLevels.Info, $"Finish {finishedTest.Type} started at: {finishedTest.StartTime} with Result: {finishedTest.Result} and Id: {finishedTest.Id}");
                                    break;
                                // A resumption carries the same payload as a regular update and is
                                // applied the same way.
                                case ProcessActions.TestResumption:
                                    TestUpdate resumptionUpdate = Helper.Deserialize<TestUpdate>(message.Data);

                                    UpdateTest(resumptionUpdate);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(LogLevels.Warn, $"Error processing test message with process action = {message.ProcessAction}", ex);
                            // The failed message has already been taken from the queue, so leaving
                            // the foreach drops it and the outer loop resumes with the next one.
                            break;
                        }
                    }

                    // Only reached after a message fails, since the consuming enumeration
                    // otherwise ends only by cancellation.
                    Logger.Log(LogLevels.Trace, $"Processed {counter} messages from buffer with {_testMessages.Count} messages");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        private void StartProcessingTestMessages()
        {
            _testMessagesCancellationTokenSource = new CancellationTokenSource();
            // The same token keeps the task from starting if it is already cancelled and stops the
            // consumer's blocking wait later.
            Task.Factory.StartNew(ProcessTestMessage, _testMessagesCancellationTokenSource.Token);
        }

        private void StopProcessingTestMessages()
        {
            // Cancel before Dispose so the blocked consumer is woken; the null checks and reset
            // make a second call do nothing.
            _testMessagesCancellationTokenSource?.Cancel();
            _testMessagesCancellationTokenSource?.Dispose();
            _testMessagesCancellationTokenSource = null;
        }

        public void StartTest(Test test, int elapsedSeconds = 0)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            try
            {
                // A null test is only logged; the finally block still logs the duration.
                if (test == null)
                {
                    Logger.Log(LogLevels.Error, "Error starting test - Argument test is null");
                    return;
                }

                Id = test.Id;

                // Stops any countdown of the previous test before its state is overwritten; it is
                // restarted below only for a positive timeout.
                _updateElapsedTimeTimer?.Stop();

                // Runs synchronously on the UI thread at Send priority, so Type already holds the
                // new test's type when UpdateAllClips builds the clip view models from it.
                Action action = () =>
                {
                    CurrentBoard = test.Board;
                    BoardStatus = test.Board.Status;
                    OrderNumber = test.KSK?.Name;
                    // Prefers the KSK type name, falls back to the variant name, and stays null if
                    // neither exists.
                    OrderType = test.KSK?.Variant?.KSKType?.Name ?? test.KSK?.Variant?.Name;
                    Username = test.Operator;

                    State.Timeout = TimeSpan.FromSeconds(test.Timeout);
                    // Remaining time is timeout minus elapsed seconds, e.g. 120 − 45 = 75 s; a
                    // fresh start passes 0 and shows the full timeout.
                    State.RemainingTime = TimeSpan.FromSeconds(test.Timeout - elapsedSeconds);
                    State.TestState = test.Status;
                    State.StartTime = test.StartTime;

                    Type = test.Type;
                    Result = test.Result;
                };
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, action);

                // A started test always replaces the whole clip list rather than patching it.
                UpdateAllClips(test.Board.Clips);

                if (test.Timeout > 0)
                {
                    _updateElapsedTimeTimer.Start();
                }
                // Raised on the calling thread, which for queued messages is the consumer task,
                // after the clips are rebuilt.
                onTestStarted();

                string message = string.Format(Resources.CliptestMessagesStartTest, EnumToStringConverter.GetEnumDescription(test.Type), test.Board.Title);
                Logger.Log(LogLevels.Info, message);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(StartTest)} - Duration: {watch.Elapsed}");
            }
        }

        public void UpdateTest(TestUpdate testUpdate)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            try
            {
                // The view models are built with the Type of the last started or finished test,
                // since the update carries no type.
                List<ClipStatusViewModel> clips = testUpdate.Clips.Select(c => new ClipStatusViewModel(c, Type)).ToList();
                // The update's status and test id feed the out-of-sync check in
                // UpdateChangedClips.
                UpdateChangedClips(clips, testUpdate.TestStatus, testUpdate.TestId);
                onTestChanged(clips);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(UpdateTest)} - Duration: {watch.Elapsed}");
            }
        }

        public void FinishTest(Test test)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            try
            {
                _updateElapsedTimeTimer?.Stop();

                // Captured before the dispatcher action replaces CurrentBoard, so the check below
                // compares the previous board with the finished one; with no board shown it is
                // Guid.Empty.
                Guid lastBoardId = CurrentBoard?.Id ?? Guid.Empty;

                Action action = () =>
                {
                    CurrentBoard = test.Board;
                    BoardStatus = test.Board.Status;
                    OrderNumber = test.KSK?.Name;
                    OrderType = test.KSK?.Variant?.KSKType?.Name ?? test.KSK?.Variant?.Name;
                    Username = test.Operator;

                    State.TestState = test.Status;
                    State.RemainingTime = TimeSpan.Zero;

                    Type = test.Type;
                    Result = test.Result;
                };
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, action);

                // A different board, or any clip reported Missing, rebuilds the list and recounts
                // ClipCountNio; otherwise clips are patched by id, and the sync check there runs
                // only if test.Status is Running.
                if (lastBoardId != test.Board.Id || test.Board.Clips.Any(c => c.TestState == ClipTestState.Missing))
                {
                    UpdateAllClips(test.Board.Clips);
                }
                else
                {
                    UpdateChangedClips(test.Board.Clips, test.Status, test.Id);
                }

                Logger.Log(LogLevels.Trace, $"Test with {Clips.Count} clips finished!");

                // Raised after the clips reflect the final result, on the calling thread.
                onTestFinished();

                string message = string.Format(Resources.CliptestMessagesFinishTest, EnumToStringConverter.GetEnumDescription(test.Type), test.Board.Title, EnumToStringConverter.GetEnumDescription(test.Result));
                Logger.Log(LogLevels.Info, message);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(FinishTest)} - Duration: {watch.Elapsed}");
            }
        }

        #endregion

        #region Methods (Private)
        private void statusUpdateTimer_Tick(object sender, EventArgs e)
        {
            // When the countdown has already reached zero the timer stops; the subtraction below
            // then goes to −1 s and is clamped back, so TestTimeChanged fires once more with zero.
            if (State.RemainingTime.Equals(TimeSpan.Zero))
            {
                _updateElapsedTimeTimer?.Stop();
            }

            // E.g. 00:00:01 becomes zero on one tick, and the next tick stops the timer.
            State.RemainingTime = State.RemainingTime.Subtract(TimeSpan.FromSeconds(1));
            if (State.RemainingTime < TimeSpan.Zero)
            {
                State.RemainingTime = TimeSpan.Zero;
            }
            onTestTimeChanged();
        }

        private void UpdateAllClips(IEnumerable<Clip> clips)
        {
            // Waits up to 5 s for the lock held by another clip update or Notify; on timeout this
            // update is dropped and only logged.
            if (Monitor.TryEnter(Clips, 5000)) 
            {
                try
                {
                    // View models are built off the UI thread with the current Type before
                    // anything is changed.
                    List<ClipStatusViewModel> newClipsModels = clips.ToList().Select(c => new ClipStatusViewModel(c, Type)).ToList();

                    // Suspending first keeps the bound views from refreshing once per cleared and
                    // added item.
                    Clips.SuspendNotifications();

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Clips.Clear();
                        Clips.AddRange(newClipsModels);
                    });
                    // Recounted from scratch, e.g. 10 clips with 3 TestOk, 1 TestNok and 6
                    // untested give 4.
                    ClipCountNio = newClipsModels.Count(c => c.TestState == ClipTestState.TestOk || c.TestState == ClipTestState.TestNok || c.TestState == ClipTestState.Aborted);

                    //TestState didn't was set to running, but test is already running
                    if (State.TestState == TestStatus.Initialized)
                    {
                        // Receiving clips proves the test is running even if the state never moved
                        // past Initialized.
                        State.TestState = TestStatus.Running;
                    }
                    //With first message of clips set TestState from aborted to finished
                    else if (State.TestState == TestStatus.Canceled)
                    {
                        // Turns the Canceled state left by AbortTest into Finished once clip data
                        // arrives.
                        State.TestState = TestStatus.Finished;
                    }

                    // While a Notify is pending, notifications stay suspended and that Notify
                    // resumes them after its delay.
                    if (!_blocking)
                    {
                        if (VisuRefreshRate > 0)
                        {
                            // Started as a separate task so this method can release the lock
                            // without waiting out the delay.
                            Task.Factory.StartNew(Notify);
                        }
                        else
                        {
                            // With no refresh delay the views are refreshed right away, still
                            // inside the lock.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Clips.ResumeNotifications();
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex);
                }
                finally
                {
                    Monitor.Exit(Clips);
                }
            }
            else
            {
                Logger.Log(LogLevels.Error,"Lock timeout in UpdateAllClips");
            }
        }

        private void UpdateChangedClips(IEnumerable<Clip> newClips, TestStatus status, Guid testId)
        {
            try
            {
                // Converts model clips with the current Type; errors during conversion are logged
                // here and the update is skipped.
                List<ClipStatusViewModel> clips = newClips.ToList().Select(c => new ClipStatusViewModel(c, Type)).ToList();
                UpdateChangedClips(clips, status, testId);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        private void UpdateChangedClips(IEnumerable<ClipStatusViewModel> newClips, TestStatus status, Guid testId)
        {
            // Same 5 s lock as UpdateAllClips; on timeout the whole batch is lost and only logged.
            if (Monitor.TryEnter(Clips, 5000))
            {
                try
                {
                    Clips.SuspendNotifications();

                    foreach (ClipStatusViewModel newClip in newClips)
                    {
                        //Find old clip
                        ClipStatusViewModel matchingClip = Clips.FirstOrDefault(c => c.Id.Equals(newClip.Id));
                        if (matchingClip != null)
                        {
                            int index = Clips.IndexOf(matchingClip);
                            ClipStatusViewModel oldClip = Clips[index];

                            // Reaching TestOk, TestNok or Aborted raises the count by one whatever
                            // the old state was.
                            if (newClip.TestState == ClipTestState.TestOk || newClip.TestState == ClipTestState.TestNok || newClip.TestState == ClipTestState.Aborted)
                            {
                                ClipCountNio++;
                            }
                            //Catch 'Untested' <=> 'Waiting' for electric tests
                            else if (!(oldClip.TestState == ClipTestState.Untested && newClip.TestState == ClipTestState.Waiting) && 
                                     !(oldClip.TestState == ClipTestState.Waiting && newClip.TestState == ClipTestState.Untested) &&
                                      newClip.TestState != ClipTestState.Waiting)
                            {
                                ClipCountNio--;
                            }
                            // Only TestState is copied onto the existing view model; writing it
                            // back at the same index raises a replace notification for that row.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                oldClip.TestState = newClip.TestState;
                                Clips[index] = oldClip;
                            });
                            continue;
                        }

                        //Clip wasn't found in Clips.. Add new clip
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // A clip not yet listed is appended at the end.
                            Clips.Add(newClip);
                        });

                        // For a new clip there is no old state to compare, so only Waiting leaves
                        // the count untouched.
                        if (newClip.TestState == ClipTestState.TestOk || newClip.TestState == ClipTestState.TestNok || newClip.TestState == ClipTestState.Aborted)
                        {
                            ClipCountNio++;
                        }
                        else if (newClip.TestState != ClipTestState.Waiting)
                        {
                            ClipCountNio--;
                        }
                    }

                    //TestState initialized? test is already running => set to running
                    if (State.TestState == TestStatus.Initialized)
                    {
                        State.TestState = TestStatus.Running;
                    }
                    //on first clip message, reset state from aborted to finished
                    if (State.TestState == TestStatus.Canceled)
                    {
                        State.TestState = TestStatus.Finished;
                    }

                    //Synchronisation message
                    if (status == TestStatus.Running && !_syncCheckDisabled)
                    {
                        // Out of sync means a state other than Running or Finished, an update for
                        // a test other than Id, or a count below 1; e.g. an update for test B
                        // while test A is shown sends a request.
                        if ((State.TestState != status && State.TestState != TestStatus.Finished) || (Id != testId || ClipCountNio < 1))
                        {
                            // The extra note is logged whenever the count is 1 or less.
                            string additional = ClipCountNio > 1 ? string.Empty : " (no missing clips but test running)";
                            Logger.Log(LogLevels.Warn, $"Current Test is out of sync{additional}. Requesting test sync from service.");
                            // Sends an empty SyncMessage; the consumer handles incoming TestSync
                            // messages through ProcessTestSyncMessage.
                            Communication.SendData(new DataContainer(ProcessActions.TestSync, Helper.Serialize(new SyncMessage())));
                        }
                    }

                    // Same resume rule as in UpdateAllClips: a pending Notify takes over,
                    // otherwise resume now or after VisuRefreshRate.
                    if (!_blocking)
                    {
                        if (VisuRefreshRate > 0)
                        {
                            Task.Factory.StartNew(Notify);
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Clips.ResumeNotifications();
                            });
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
                Logger.Log(LogLevels.Error, $"Lock timeout in UpdateClips for test id {testId}");
            }
        }

        /// <summary>
        /// Delays resuming notifications by VisuRefreshRate ms so bursts of clip updates reach the
        /// UI as one refresh. The lock is taken before dispatching to the UI thread so it does not
        /// overlap a running update of Clips.
        /// </summary>
        private async void Notify()
        {
            // Set before the delay so updates arriving meanwhile do not start more Notify calls.
            _blocking = true;

            // The task that started this method completes at this await; the rest runs on a
            // thread-pool continuation.
            await Task.Delay(VisuRefreshRate);

            {
                // If the lock is not obtained within 5 s, the notifications stay suspended and
                // only an error is logged.
                if (Monitor.TryEnter(Clips, 5000))
                {
                    try
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Clips.ResumeNotifications();
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Fatal, ex);
                    }
                    finally
                    {
                        Monitor.Exit(Clips);
                        // Cleared only after notifications are resumed, so the next update decides
                        // afresh whether to schedule a Notify.
                        _blocking = false;
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Error,"Lock timeout in Notify");
                }
            }
        }

        /// <summary>
        /// Stops the countdown and marks the board with a hardware problem, keeping the disassembly
        /// variant when the board was already waiting for disassembly; with no board the status
        /// becomes Unknown.
        /// </summary>
        public void AbortTest()
        {
            _updateElapsedTimeTimer?.Stop();

            Action action = () =>
            {
                if (CurrentBoard != null)
                {
                    // Only the bound BoardStatus changes; CurrentBoard.Status keeps its old value.
                    BoardStatus = CurrentBoard.Status == BoardStatus.WaitingOfDisassembly ? BoardStatus.HardwareProblemWaitingOfDisassembly : BoardStatus.HardwareProblem;
                }
                else
                {
                    BoardStatus = BoardStatus.Unknown;
                }

                // A later clip update turns this Canceled state into Finished.
                State.TestState = TestStatus.Canceled;
                State.RemainingTime = TimeSpan.Zero;
            };
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, action);

            // Raised after the UI state is set, on the calling thread.
            onTestAborted();
        }

        public void Pause()
        {
            // Only the countdown stops; queued messages keep being processed, and the next
            // StartTest with a positive timeout restarts the timer.
            _updateElapsedTimeTimer?.Stop();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_updateElapsedTimeTimer != null)
                {
                    _updateElapsedTimeTimer.Stop();
                    // Unhooking the handler drops the timer's reference to this instance.
                    _updateElapsedTimeTimer.Tick -= statusUpdateTimer_Tick;
                }

                // The consumer is cancelled before the queue is disposed, so its blocking wait
                // ends by cancellation and not on a disposed collection.
                StopProcessingTestMessages();

                _testMessages?.Dispose();
                // After this AddTestMessage can no longer be used.
                _testMessages = null;
            }

            // Note disposing has been done.
            _disposed = true;
        }
    }
}
