/*
 * Stores cliptest data in a SQL Server database through Entity Framework Core and serves it
 * through the IBackend contract. Init loads the saved settings, builds a connection string and
 * DbContextOptions, and tests the connection. When asked to, it also fills an in-memory clip
 * status cache and starts a background consumer. WriteClipStatus updates that cache at once and
 * queues each status on a blocking collection. RefreshClip drains the queue on a worker task and
 * saves each entry with WriteClipStatusToDb, while a pending counter tracks unwritten entries.
 * Every database method opens its own short-lived CliptestContext from the shared options and logs
 * how long it took.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using DORLELIO.Cliptest.Service.Backend.Sql.SettingsControl;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DbLogLevel = Microsoft.Extensions.Logging.LogLevel;
using Clip = DORLELIO.Cliptest.Base.DataTypes.Clip;
using ClipStatus = DORLELIO.Cliptest.Base.DataTypes.ClipStatus;
using ClipStatusLog = DORLELIO.Cliptest.Service.Backend.Sql.Model.ClipStatusLog;
using Module = DORLELIO.Cliptest.Service.Backend.Sql.Model.Module;
using Timer = System.Threading.Timer;
using Variant = DORLELIO.Cliptest.Service.Backend.Sql.Model.Variant;
using VariantParameter = DORLELIO.Cliptest.Service.Backend.Sql.Model.VariantParameter;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    [Export(typeof(IBackend))]
    public partial class SqlBackend : IBackend, IDisposable
    {
        /// <summary>
        /// Built once in Init from the final connection string, and every CliptestContext in this
        /// class is created from it, so Init must succeed before any database method is called.
        /// </summary>
        private DbContextOptions<CliptestContext> _options;
        /// <summary>
        /// Holds the connection string after the builder has set the application name, MARS and the
        /// 5 second connect timeout.
        /// </summary>
        private string _connectionString;
        private bool _disposed;
        private Settings _settings;

        // For ef .Net fetches model classes lazily from its objects. An object containing type list and BackendContext object is stored globaly. After first run, new backendContext uses the stored model.
        // If a second SqlBackend (or other project) uses a CliptestContext with a different assembly seperate data model are created --> exception will be thrown that tables with same name are created.
        // To avoid this behavior only AdditionalMigrationStep should be executed.
        // Best is to create a different database for each backend to prevent this problem. If two backends shared a database, this flag can be used to skip database verification
        public static bool IgnoreInitialMigration;
        /// <summary>
        /// Each StartDbUpdate creates a new one and StopDbUpdate cancels it. The token is only
        /// passed to StartNew, and the consumer loop never checks it, so cancelling does not end a
        /// loop that is already running.
        /// </summary>
        private CancellationTokenSource _taskTokenSource;

        #region private structures
        private const string SettingsFileName = "DORLELIO.Cliptest.Service.Backend.Sql.settings";
        private SettingsViewModel _viewModel;
        private object _uiControl;
        /// <summary>
        /// Read on every database write, so a change applies to the next queued status. When it is
        /// false, WriteClipStatusToDb only updates ClipStatuses.
        /// </summary>
        public bool ClipStatusLogEnabled { get; set; }
        #endregion

        public string Name => nameof(SqlBackend);

        public string Description =>
            "A Microsoft SQL Database is used for this backend to store internal data of cliptest. "
            + "The database is created and accessed by EntityFramework (Code first).";

        #region UI Element

        /// <summary>
        /// Created on first access and subscribed to its SettingsChanged event once, so the view,
        /// SaveSettings and UpdateSettings all share one instance.
        /// </summary>
        private SettingsViewModel ViewModel
        {
            get
            {
                if (_viewModel != null) return _viewModel;
                _viewModel = new SettingsViewModel();
                _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                return _viewModel;
            }
        }

        /// <summary>
        /// Built on the first request and then cached. The view gets the shared view model as
        /// DataContext and the view model keeps a reference back to the view, so every caller gets
        /// the same control.
        /// </summary>
        public object UiElement
        {
            get
            {
                if (_uiControl != null) return _uiControl;

                _uiControl = new SettingsView { DataContext = ViewModel };
                ViewModel.View = _uiControl as SettingsView;

                return _uiControl;
            }
        }

        public event EventHandler<ClipListChangedEventArgs> ClipListChanged;

        public event EventHandler<EventArgs> SettingsChanged;

        public event EventHandler<BackendErrorEventArgs> ErrorOccured;

        protected void OnSettingsChanged(EventArgs e)
        {
            SettingsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Passes settings changes from the view model on to subscribers of this backend's
        /// SettingsChanged event, with the same event arguments.
        /// </summary>
        private void _viewModel_SettingsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(e);
        }

        #endregion

        /// <summary>
        /// Returns false without throwing in three cases: the stored connection string equals the
        /// default one (compared case-insensitively), the connection test fails, or anything
        /// throws. True means the options work and, if initClipStatus is set, the consumer task has
        /// been started.
        /// </summary>
        public bool Init(bool initClipStatus, bool createDataModel = false)
        {
            try
            {
                // The error text is ignored. If loading fails while _settings is still null,
                // reading ConnectionString below throws and the catch returns false.
                LoadSettings(out var error);
                Settings defaultSettings = Settings.GetDefaults();
                if (String.Compare(_settings.ConnectionString, defaultSettings.ConnectionString, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // no valid settings found, exit silently
                    return false;
                }

                // Appends an Application Name keyword only when none is present. The
                // ApplicationName assignment on the builder below then replaces this value with
                // the calling assembly's name and version.
                if (!_settings.ConnectionString.Contains("Application Name"))
                {
                    _settings.ConnectionString += $";Application Name=\"{typeof(SqlBackend).Assembly.GetName().Name} V{typeof(SqlBackend).Assembly.GetName().Version}\"";
                }
                SqlConnectionStringBuilder conBuilder = new SqlConnectionStringBuilder(_settings.ConnectionString);

                var assemblyName = Assembly.GetCallingAssembly().GetName();
                conBuilder.ApplicationName = string.Format(CultureInfo.InvariantCulture, "{0} V{1}", assemblyName.Name, assemblyName.Version);
                conBuilder.MultipleActiveResultSets = true;      // necessary for database lock behavior (LockDbEntry)
                conBuilder.ConnectTimeout = 5; // maximal runtime for ConnectToDatabase is 10 seconds (initial connection and RefreshVariantList)
                          
                _connectionString = conBuilder.ToString();

                _options = new DbContextOptionsBuilder<CliptestContext>().UseSqlServer(_connectionString).Options;

                if (!TestConnection(out error))
                {
                    return false;
                }

                // Must run after the options exist, because it reads all clip statuses through a
                // new context before starting the consumer.
                if (initClipStatus) InitClipStatusHandling();

                return true;
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp.Message, exp);
                return false;
            }
        }

        /// <summary>
        /// Takes the current values from the view model, makes them the active settings and writes
        /// them to the same relative path that LoadSettings reads. The connection itself is only
        /// rebuilt by a later Init, and failures are logged without telling the caller.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                _settings = ViewModel.Save();
                string settingsPath = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
                SettingsBase.Write(_settings, settingsPath);
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp);
            }
        }

        /// <summary>
        /// On success, error is empty and _settings is replaced. On failure, error holds the
        /// exception message and _settings keeps its previous value, which may be null.
        /// </summary>
        protected void LoadSettings(out string error)
        {
            try
            {
                error = String.Empty;
                string settingsPath = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
                _settings = Helper.LoadSettings<Settings>(settingsPath);
            }
            catch (Exception exp)
            {
                error = exp.Message;
                Logger.Log(LogLevels.Error, exp);
            }
        }

        /// <summary>
        /// Reloads the settings from disk and pushes them into the view model, creating the view
        /// model if it does not exist yet. The active connection options stay as they are.
        /// </summary>
        public void UpdateSettings()
        {
            // Laden der bisher gespeicherten Einstellungen
            LoadSettings(out var error);

            // Central data binding if UI is shown
            ViewModel.Update(_settings);
        }

        #region private methods

        /// <summary>
        /// Loads the database state into the cache before the consumer starts, so the cache matches
        /// the database when the first queued write arrives. The log limit is 200 entries per known
        /// clip status; for example, 50 statuses allow 10,000 log rows. With an empty table the
        /// limit keeps its current value.
        /// </summary>
        private void InitClipStatusHandling()
        {
            _clipStatusCache = GetAllClipStatus();
            if (_clipStatusCache.Any()) _maximumClipStatusLogEntries = _clipStatusCache.Count * 200; // Abfrage, ob bereits DB gesetzt

            StartDbUpdate();
        }

        /// <summary>
        /// Hands the shared blocking collection to a consumer started through the task factory.
        /// Each call starts one more consumer on that same collection.
        /// </summary>
        private void StartDbUpdate()
        {
            _taskTokenSource = new CancellationTokenSource();
            _factory.StartNew(() => RefreshClip(_clipStatusForDb), _taskTokenSource.Token);
        }

        private void StopDbUpdate()
        {
            _taskTokenSource?.Cancel();
        }

        /// <summary>
        /// GetConsumingEnumerable blocks while the collection is empty and ends only once adding is
        /// completed and every item has been taken, and then the outer loop ends too. Each status
        /// is written on its own. The pending counter drops after WriteClipStatusToDb returns, also
        /// when that method logged an error instead of saving.
        /// </summary>
        private void RefreshClip(BlockingCollection<ClipStatus> input)
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                while (!input.IsAddingCompleted)
                {
                    foreach (var status in input.GetConsumingEnumerable())
                    {
                        try
                        {
                            WriteClipStatusToDb(status);
                            Interlocked.Decrement(ref _clipStatusPending);
                        }
                        catch (InvalidOperationException)
                        {
                            // InvalidOperationException is raised when CompleteAdding is called when polling thread still working
                            break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp.Message, exp);
            }
            finally
            {
                cs.Stop();
                // The logged duration covers the whole life of the consumer, not a single write.
                Logger.Log(LogLevels.Debug, $"{nameof(RefreshClip)} - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        /// <summary>
        /// Opens a connection on a throwaway context to check that the options work, and disposes
        /// the context afterwards. The outcome is reported through the return value and error text,
        /// not by throwing.
        /// </summary>
        public bool TestConnection(out string error)
        {
            var cs = new Stopwatch();
            cs.Start();
            error = String.Empty;
            using (var context = new CliptestContext(_options))
            {
                try
                {
                    context.Database.GetDbConnection().Open();
                    return true;
                }
                catch (SqlException sqlException)
                {
                    // Known SqlException numbers get a short hint; for example, 18456 gives "Login
                    // failed." followed by a space and the server message. Any other number leaves
                    // error empty, so the result starts with a single space before the message.
                    switch (sqlException.Number)
                    {
                        case -1:
                            error = "Server not available.";
                            break;
                        case 2:
                            error = "Server not available. Possible \\sqlexpress is missing.";
                            break;
                        case 53:
                            error = "Server not available. Possible backslash is missing.";
                            break;
                        case 4060:
                            error = "Database not available.";
                            break;
                        case 18456:
                            error = "Login failed.";
                            break;
                    }

                    error = error + " " + sqlException.Message;
                    return false;
                }
                catch (Exception exp)
                {
                    // Other failures return only the message, and their log entry uses
                    // LogDestination.Off.
                    error = exp.Message;
                    Logger.Log(LogLevels.Error, exp, LogDestination.Off);
                    return false;
                }
                finally
                {
                    cs.Stop();
                    Logger.Log(LogLevels.Debug, $"{nameof(TestConnection)} - Duration: {cs.Elapsed}", LogDestination.Window);
                }
            }
        }

        /// <summary>
        /// Runs on the consumer task. The first row whose Address equals the status address gets
        /// the new state and timestamp. If no row matches, nothing is saved and no log entry is
        /// written. All changes go out in the single SaveChanges at the end, and any exception is
        /// logged and swallowed so the consumer keeps draining.
        /// </summary>
        private void WriteClipStatusToDb(ClipStatus clipStatus)
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                using (var context = new CliptestContext(_options))
                {
                    // The query does not run here. Any and each First call below run it again, and
                    // change tracking returns the same entity for the same row, so both
                    // assignments land on one tracked object.
                    var clipList = context.ClipStatuses.Where(c => c.Address.Equals(clipStatus.Address));

                    if (!clipList.Any()) return; //Wird beim einlesen der AQS generiert

                    clipList.First().State = (short)clipStatus.State;
                    clipList.First().CreateTime = clipStatus.TimeStamp;

                    // The ClipStatusLog is only used to analyze the clips over time. This feature is only enabled when especially wanted.
                    if (ClipStatusLogEnabled)
                    {
                        var count = context.ClipStatusLogs.Count();
                        // Example: with 3 clip statuses cached at start the limit is 600. The
                        // write that counts 601 log rows first loads and deletes every log row,
                        // and commits that deletion on its own before adding new rows.
                        if (count > _maximumClipStatusLogEntries)
                        {
                            // only necessary when ClipStatusLog.Remove is not called at ClipStatus.Remove

                            Logger.Log(LogLevels.Warn, $"Too much entries in database (ClipStatusLog). Deleting {count} entries.", LogDestination.Window);
                            context.ClipStatusLogs.RemoveRange(context.ClipStatusLogs);
                            context.SaveChanges();
                        }

                        // Selects every Clip with the status address and adds one log row per
                        // clip, so two clips sharing an address get two rows with the same state
                        // and timestamp.
                        var clipStatusLog =
                            context.Clips.Where(c => c.Address.Equals(clipStatus.Address));
                        foreach (var cl in clipStatusLog)
                        {
                            var clipStatusLogDb = new ClipStatusLog()
                            {
                                State = (short)clipStatus.State,
                                Clip = cl,
                                TimeStamp = clipStatus.TimeStamp
                            };
                            context.ClipStatusLogs.Add(clipStatusLogDb);
                        }
                    }

                    context.SaveChanges();
                }
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp.Message, exp);
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(WriteClipStatusToDb)} - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Updates the cache first so readers see the new state at once. It then counts the status
        /// as pending before queueing it, so the counter is never lower than the number of
        /// unwritten entries. Exceptions are not caught here; only the timing is logged.
        /// </summary>
        public void WriteClipStatus(ClipStatus clipStatus)
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                // update UI first
                if (_clipStatusCache.ContainsKey(clipStatus.Address)) _clipStatusCache[clipStatus.Address] = clipStatus;
                else _clipStatusCache.Add(clipStatus.Address, clipStatus);

                Interlocked.Increment(ref _clipStatusPending);
                _clipStatusForDb.Add(clipStatus);
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(WriteClipStatus)} for single clip - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        /// <summary>
        /// Sorts the batch by TimeStamp before caching and queueing, so the database gets the
        /// oldest status first and, for a repeated address, the cache ends with the newest. For
        /// example, A at 10:00 then A at 09:00 in the input are queued 09:00 first, and the cache
        /// keeps 10:00. An exception is logged, and entries already queued stay queued.
        /// </summary>
        public void WriteClipStatus(IEnumerable<ClipStatus> clipStatusList)
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                foreach (var clipStatus in clipStatusList.OrderBy(c => c.TimeStamp))
                {
                    // update UI first
                    if (_clipStatusCache.ContainsKey(clipStatus.Address))
                        _clipStatusCache[clipStatus.Address] = clipStatus;
                    else _clipStatusCache.Add(clipStatus.Address, clipStatus);

                    Interlocked.Increment(ref _clipStatusPending);
                    _clipStatusForDb.Add(clipStatus);
                }
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp.Message, exp);
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(WriteClipStatus)} for list of clips - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        /// <summary>
        /// Builds cache entries holding only Address and State; TimeStamp is not set here. A
        /// duplicate address makes ToDictionary throw, and, as with any failure, the result is then
        /// an empty dictionary.
        /// </summary>
        private Dictionary<string, ClipStatus> GetAllClipStatus()
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                using (var context = new CliptestContext(_options))
                {
                    return context.ClipStatuses
                        .Select(cs => new ClipStatus { Address = cs.Address, State = (ClipState)cs.State })
                        .ToDictionary(cs => cs.Address);
                }
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp.Message, exp);
                return new Dictionary<string, ClipStatus>();
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(GetAllClipStatus)} - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        /// <summary>
        /// Runs under _lock, shared with other users of that lock, and gives up with a warning
        /// after waiting 5 seconds. It removes log rows older than the purge cutoff or belonging to
        /// the given board title, with up to five attempts. The loop stops at the first successful
        /// save, and both concurrency and other failures lead to another attempt.
        /// </summary>
        public void CleanClipStatusLog(string board, int? purgeDuration)
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                if (!Monitor.TryEnter(_lock, 5000))
                {
                    Logger.Log(LogLevels.Warn,
                        "Couldn´t aquire lock in CleanClipStatusLog", LogDestination.Window);
                    return;
                }

                try
                {
                    // Retry as maximum 5 times
                    var dbConcurrencyExceptions = 0;
                    for (int i = 0; i < 5; i++)
                    {
                        try
                        {
                            using (var context = new CliptestContext(_options))
                            {
                                // A null, zero or negative duration makes SqlDateTime.MinValue the
                                // cutoff, so no row is older and only the board filter removes
                                // rows. A duration of 7 gives now minus 7 days in UTC.
                                var removeTimeStamp = (!purgeDuration.HasValue || purgeDuration <= 0)
                                ? SqlDateTime.MinValue.Value
                                : DateTime.UtcNow.AddDays(-1 * (double)purgeDuration);
                                var clipStatusLogs = context.ClipStatusLogs.Where(csl => csl.TimeStamp < removeTimeStamp || csl.Clip.Board.Title.Equals(board));

                                context.ClipStatusLogs.RemoveRange(clipStatusLogs);
                                context.SaveChanges();
                                break;
                            }
                        }
                        catch (DbUpdateConcurrencyException concurrencyExp)
                        {
                            dbConcurrencyExceptions++;

                            // exception raised when clip is removed by BackendMaintainance while changing board.state  
                            Logger.Log(LogLevels.Warn, concurrencyExp, LogDestination.Window);
                        }
                        catch (Exception exp)
                        {
                            Logger.Log(LogLevels.Error, exp, LogDestination.Window);
                        }
                    }

                    if (dbConcurrencyExceptions > 0)
                        Logger.Log(LogLevels.Warn, $"{dbConcurrencyExceptions} DbUpdateConcurrencyExceptions occoured in cleanClipStatusLog.", LogDestination.Window);
                }
                finally
                {
                    Monitor.Exit(_lock);
                }
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(CleanClipStatusLog)} - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        /// <summary>
        /// Returns the distinct addresses of all clip status rows, or null when the query fails, so
        /// callers must tell null apart from an empty set.
        /// </summary>
        public HashSet<string> GetClipList()
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                using (var context = new CliptestContext(_options))
                {
                    return new HashSet<string>(context.ClipStatuses.Select(cs => cs.Address));
                }
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp.Message, exp);
                return null;
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(GetClipList)} - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        /// <summary>
        /// Each RemoveRange enumerates its whole set, loading every row into the context before
        /// marking it deleted. One SaveChanges then issues all deletes, ordered by the
        /// relationships Entity Framework knows, inside its default transaction. The cache is
        /// cleared only after that save succeeds; on failure the message is returned.
        /// </summary>
        public ReturnContainer DeleteAllMasterData()
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                using (var context = new CliptestContext(_options))
                {
                    context.ViewConfigurations.RemoveRange(context.ViewConfigurations);
                    context.ClipStatusLogs.RemoveRange(context.ClipStatusLogs);
                    context.VariantParameters.RemoveRange(context.VariantParameters);
                    context.ClipStatuses.RemoveRange(context.ClipStatuses);
                    context.ClipsToTests.RemoveRange(context.ClipsToTests);
                    context.Variants.RemoveRange(context.Variants);
                    context.ClipGroupMappings.RemoveRange(context.ClipGroupMappings);
                    context.ClipGroups.RemoveRange(context.ClipGroups);
                    context.Clips.RemoveRange(context.Clips);
                    context.Ksktypes.RemoveRange(context.Ksktypes);
                    context.Boards.RemoveRange(context.Boards);
                    context.Modules.RemoveRange(context.Modules);

                    context.SaveChanges();
                }

                _clipStatusCache.Clear();

                return new ReturnContainer(ResultCode.Ok);
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp, LogDestination.Off);
                return new ReturnContainer(ResultCode.Error, exp.Message, LogDestination.Window);
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(DeleteAllMasterData)} - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }

        /// <summary>
        /// Swaps the Address values of two clips found by Id; all other fields of the passed clips
        /// are ignored. A missing Id returns an error before anything is changed.
        /// </summary>
        public ReturnContainer ExchangeClips(Clip oldClip, Clip newClip)
        {
            var cs = new Stopwatch();
            cs.Start();

            try
            {
                using (var context = new CliptestContext(_options))
                {
                    var clip1 = context.Clips.FirstOrDefault(c => c.Id == oldClip.Id);
                    if (clip1 == null)
                    {
                        string errortext = $"Can´t find clip with Id {oldClip.Id} in database";
                        Logger.Log(LogLevels.Error, errortext, LogDestination.Window);
                        return new ReturnContainer(ResultCode.Error, errortext);
                    }

                    var clip2 = context.Clips.FirstOrDefault(c => c.Id == newClip.Id);
                    if (clip2 == null)
                    {
                        string errorTest = $"Can´t find clip with Id {newClip.Id} in database";
                        Logger.Log(LogLevels.Error, errorTest, LogDestination.Window);
                        return new ReturnContainer(ResultCode.Error, errorTest);
                    }

                    var tempAddress = clip1.Address;
                    var newAddress = clip2.Address;

                    // The first save moves both rows to placeholder values, so that in the second
                    // save neither update writes an address the other row still holds. For
                    // example, old A and new B become replace and new, then B and A. If the second
                    // save fails, the rows keep the placeholders.
                    clip1.Address = "replace";
                    clip2.Address = "new";
                    context.SaveChanges();

                    clip1.Address = newAddress;
                    clip2.Address = tempAddress;
                    context.SaveChanges();
                }

                return new ReturnContainer(ResultCode.Ok);
            }
            catch (Exception exp)
            {
                Logger.Log(LogLevels.Error, exp, LogDestination.Off);
                return new ReturnContainer(ResultCode.Error, exp.Message, LogDestination.Window);
            }
            finally
            {
                cs.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(ExchangeClips)} - Duration: {cs.Elapsed}", LogDestination.Window);
            }
        }
        #endregion

    }
}
