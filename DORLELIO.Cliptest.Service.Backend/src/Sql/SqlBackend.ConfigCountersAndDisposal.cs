/*
 * Reloads the service settings from file and rebuilds the EF Core options when the connection
 * string changes, reads and writes per-operator test counters, deletes client settings, and
 * releases the status queue on disposal. Every database method builds a short-lived
 * CliptestContext from _options, so a connection string picked up by CheckConfigChanged takes
 * effect on the next call. Each one times itself with a Stopwatch and logs the duration at trace
 * level in its finally block. Exceptions are logged and turned into a null or false return, or are
 * swallowed, instead of being thrown to the caller.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Counter = DORLELIO.Cliptest.Base.DataTypes.Counter;
using ClipStatus = DORLELIO.Cliptest.Base.DataTypes.ClipStatus;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    public partial class SqlBackend : IBackend, IDisposable
    {
        /// <summary>
        /// Tasks started through this factory carry LongRunning, which hints to the scheduler to
        /// give each one a dedicated thread instead of a pool thread.
        /// </summary>
        private readonly TaskFactory _factory = new TaskFactory(TaskCreationOptions.LongRunning, TaskContinuationOptions.None);
        private readonly object _lock = new object();
        private Dictionary<string, ClipStatus> _clipStatusCache = new Dictionary<string, ClipStatus>();
        /// <summary>
        /// Dispose logs how many statuses are still in this queue, then disposes it.
        /// </summary>
        private BlockingCollection<ClipStatus> _clipStatusForDb = new BlockingCollection<ClipStatus>();
        // statuses queued for the database and not yet written (GetClipStatusLog waits for them)
        private int _clipStatusPending;
        private int _maximumClipStatusLogEntries = 500000;

        public void CheckConfigChanged()
        {
            try
            {
                // The file is read on every call; any exception while loading or applying is
                // caught below and logged, so steps already applied stay in place and later ones
                // are skipped.
                Settings newSettings = Helper.LoadSettings<Settings>(Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName), LogDestination.Database);

                // The fields are copied into the existing _settings object rather than replacing
                // it, so code holding that object sees the new values.
                if (_settings.Path != newSettings.Path)
                {
                    _settings.Path = newSettings.Path;
                }

                if (_settings.WriteCycle != newSettings.WriteCycle)
                {
                    _settings.WriteCycle = newSettings.WriteCycle;
                }

                if (_settings.EnforceUniqueClipIds != newSettings.EnforceUniqueClipIds)
                {
                    _settings.EnforceUniqueClipIds = newSettings.EnforceUniqueClipIds;
                }

                // An empty or missing connection string in the file is ignored and the current
                // connection is kept.
                if (_settings.ConnectionString != newSettings.ConnectionString && !string.IsNullOrEmpty(newSettings.ConnectionString))
                {
                    _settings.ConnectionString = newSettings.ConnectionString;

                    // For example "Server=x" becomes "Server=x;Application Name=\"<assembly>
                    // V<version>\"" using SqlBackend's own assembly.
                    if (!_settings.ConnectionString.Contains("Application Name"))
                    {
                        _settings.ConnectionString = $"{_settings.ConnectionString};Application Name=\"{typeof(SqlBackend).Assembly.GetName().Name} V{typeof(SqlBackend).Assembly.GetName().Version}\"";
                    }

                    var sqlConnectionStringBuilder = new SqlConnectionStringBuilder(_settings.ConnectionString);

                    // set application name after config load to really override it
                    AssemblyName assemblyName = Assembly.GetCallingAssembly().GetName();
                    // This overwrites any Application Name from the string, including the one just
                    // appended, with the calling assembly's name and version.
                    sqlConnectionStringBuilder.ApplicationName = string.Format(CultureInfo.InvariantCulture, "{0} V{1}", assemblyName.Name, assemblyName.Version);
                    // MultipleActiveResultSets allows several open readers on one connection, and
                    // ConnectTimeout is in seconds.
                    sqlConnectionStringBuilder.MultipleActiveResultSets = true;
                    sqlConnectionStringBuilder.ConnectTimeout = 5;
                    _connectionString = sqlConnectionStringBuilder.ToString();

                    // New options are built only when the connection string changed; contexts
                    // already created keep their old options.
                    DbContextOptionsBuilder<CliptestContext> builder = new DbContextOptionsBuilder<CliptestContext>();
                    builder.UseSqlServer(_connectionString);
                    _options = builder.Options;
                }

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Database);
            }
        }

        public Counter GetUserCounter(string clientId, string user)
        {
            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            try
            {
                using CliptestContext context = new CliptestContext(_options);

                // Yields null when no row matches both the client and the operator.
                Model.Counter counter = context.Counters.FirstOrDefault(cnt => cnt.ClientId == clientId && cnt.OperatorName == user);

                // A missing row gives a new Counter for the pair, while an exception gives null,
                // so callers can tell an error from a missing row.
                return EntityMapper.ToBaseEntity(counter) ?? new Counter(clientId, user);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.Database);
                return null;
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Trace, $"{"GetCounter"} - Duration: {watch.Elapsed}", LogDestination.Database);
            }
        }

        public Counter GetClientCounter(string clientId)
        {
            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            try
            {
                using CliptestContext context = new CliptestContext(_options);

                // The query is deferred: Any and each Sum below run as separate database queries,
                // five in all when rows exist.
                var counters = context.Counters.Where(cnt => cnt.ClientId == clientId);

                // A null user marks the result as a total over all operators of the client.
                Counter retVal = new Counter(clientId, null);

                // With no rows the Counter keeps the values from its constructor, so no sum runs
                // over an empty set.
                if (counters.Any())
                {
                    retVal.ClipTestsIO = counters.Sum(cnt => cnt.ClipTestsIo);
                    retVal.ClipTestsNIO = counters.Sum(cnt => cnt.ClipTestsNio);
                    retVal.EmptyTestsIO = counters.Sum(cnt => cnt.EmptyTestsIo);
                    retVal.EmptyTestsNIO = counters.Sum(cnt => cnt.EmptyTestsNio);
                }

                return retVal;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.Database);
                return null;
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Trace, $"{"GetCounter"} - Duration: {watch.Elapsed}", LogDestination.Database);
            }
        }

        public void UpdateCounter(Counter counter)
        {
            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            try
            {
                using (CliptestContext context = new CliptestContext(_options))
                {
                    // The lookup uses only Id, so a counter whose Id matches no row is inserted as
                    // a new row.
                    Model.Counter dbCounter = context.Counters.FirstOrDefault(cnt => cnt.Id == counter.Id);

                    if (dbCounter == null)
                    {
                        // On insert the row's values, Timestamp included, come from the mapper;
                        // only the update branch stamps UtcNow.
                        context.Counters.Add(EntityMapper.ToBackendEntity(counter));
                    }
                    else
                    {
                        dbCounter.ClipTestsIo = counter.ClipTestsIO;
                        dbCounter.ClipTestsNio = counter.ClipTestsNIO;
                        dbCounter.EmptyTestsIo = counter.EmptyTestsIO;
                        dbCounter.EmptyTestsNio = counter.EmptyTestsNIO;
                        dbCounter.Timestamp = DateTime.UtcNow;
                    }

                    // One SaveChanges commits either the insert or the update; a failure is only
                    // logged, and the caller gets no signal.
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.Database);
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Trace, $"{"GetCounter"} - Duration: {watch.Elapsed}", LogDestination.Database);
            }
        }

        /// <summary>
        /// The _disposed flag makes repeat calls do nothing; with disposing false only the flag is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Runs before the token source and the queue are disposed and set to null.
                StopDbUpdate();

                if (_taskTokenSource != null)
                {
                    _taskTokenSource.Dispose();
                    _taskTokenSource = null;
                }

                if (_clipStatusForDb != null)
                {
                    // Statuses still queued are not written; only their count is logged.
                    if (_clipStatusForDb.Any())
                    {
                        Logger.Log(LogLevels.Error, $"{_clipStatusForDb.Count} clip events were dropped because of shutdown", LogDestination.Database);
                    }

                    _clipStatusForDb.Dispose();
                    // Setting the field to null makes a later pass skip this block.
                    _clipStatusForDb = null;
                }
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public bool DeleteClientId(string clientId, out string error)
        {
            // Stays empty on success; each failure path sets a message before returning false.
            error = string.Empty;

            var watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            try
            {
                using CliptestContext context = new CliptestContext(_options);

                // Only the first setting with this clientId is removed, even if more match.
                var entityToRemove = context.ClientSettings.FirstOrDefault(cs => cs.ClientId == clientId);

                if (entityToRemove == null)
                {
                    // Name identifies this backend in the message returned to the caller and in
                    // the log.
                    error = $"Can´t find client setting for client Id {clientId} in {Name}";
                    Logger.Log(LogLevels.Error, error, LogDestination.Database);
                    return false;
                }

                context.ClientSettings.Remove(entityToRemove);

                context.SaveChanges();

                return true;
            }
            catch (Exception ex)
            {
                error = $"Exception in {nameof(DeleteClientId)}: {ex.Message}";
                Logger.Log(LogLevels.Error, error, ex, LogDestination.Database);

                return false;
            }
            finally
            {
                watch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(DeleteClientId)} - Duration: {watch.Elapsed}", LogDestination.Database);
            }
        }
    }
}
