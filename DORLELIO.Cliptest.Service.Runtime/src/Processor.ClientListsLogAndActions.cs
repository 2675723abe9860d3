/*
 * Handles client deletion, read access to the processor's clients, event-action links, feature
 * providers and counters, log setup, and the message and test actions raised by events. Deletion
 * first checks the local client processors and the test processor, then removes the client from
 * the production server and from master data. TryConfigureLog must succeed before _log is
 * subscribed; from then on every logged message lands in LatestLogs, trimmed to about MaxLogItems.
 * Message actions go to the matching client processors, while test actions are passed to the test
 * processor on background tasks, so the caller returns at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public partial class Processor : IDisposable
    {
        #region public methods

        /// <summary>
        /// Refuses with false and a message if the client still has a session or a running test. A
        /// client id not found in the local list is not an error: the server unregistration and the
        /// master-data delete still run. The return value and final error come from the master-data
        /// delete, and any exception becomes false with the full exception text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteClientId(string clientId, out string error)
        {
            var retVal = false;
            try
            {

                error = string.Empty;

                // Gets the client by the clientID
                var client = _clientProcessors.FirstOrDefault(x => x.ClientId == clientId);

                if (client != null)
                {
                    // Check some stuff
                    if (client.SessionCount > 0)
                    {
                        error = $"Can`t delete client because the is still a session for client : {clientId}";
                        return false;
                    }
                    if (_testProcessor.IsTestRunningForClient(clientId))
                    {
                        error = $"Can`t delete client because the is test activ for client : {clientId}";
                        return false;
                    }

                    RemoveClient(client);
                }

                // Recomputed from whether any test mode needs an expected operator, after the
                // client processor is removed.
                _masterdataProcessor.UpdateClipStatusLogging(_testModes.Any(exp => exp.IsExpectedOperatorRequired()));

                // Unregister the client at the server
                _productionServer.UnregisterClient(clientId);                        

                retVal = _masterdataProcessor.DeleteClientId(clientId, out error);
            }
            catch (Exception ex)
            {
                error = ex.ToString();
                Logger.Log(LogLevels.Fatal, ex);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Gets the registered clients
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ClientProcessor> GetClients()
        {
            // Returns the field itself, so callers see later additions and removals.
            return _clientProcessors;
        }

        /// <summary>
        /// Gets the eventactionlinks from the eventmanager
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<EventActionLink> GetEventActionLinks()
        {
            // Yields null rather than an empty sequence when no event manager is set; the next two
            // getters behave the same way for their sources.
            return _eventManager?.GetEventActionLinks();
        }

        /// <summary>
        /// Gets the feature providers
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FeatureProviderBase> GetFeatureProviders()
        {
            return _eventManager?.GetFeatureProviders();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Counter> GetCounters()
        {
            return _masterdataProcessor?.GetCounter();
        }

        #endregion

        #region private methods
        /// <summary>
        /// Configures the logfile , settings ...
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TryConfigureLog(AppConfigService config, out string error)
        {
            try
            {
                // Level and path are applied before the logger check, so they stay set even when
                // this method returns false.
                Logger.SetLogLevel(config.LogDebug.MinLogLevel);

                Logger.SetLogPath(config.LogDebug.LogPath);

                // Every entry returned here is treated as a logger that could not be created; each
                // one is logged and the method fails before _log is subscribed.
                var allLoggers = Logger.AllLoggersInConfigFile().ToList();
                if (allLoggers.Any())
                {
                    foreach (var item in allLoggers)
                    {
                        Logger.Log(LogLevels.Error, "could no create logger for configured log type {0}", item.ToString());
                    }

                    error = "Einige Logger konnten nicht erstellt werden. Siehe Log";
                    return false;
                }


                // Removing before adding keeps repeated calls from attaching _log more than once.
                Logger.LogMessageAdded -= _log;
                Logger.LogMessageAdded += _log;

                error = string.Empty;
                return true;
            }
            
            catch (Exception ex)
            {
                error = ex.ToString();
                Logger.Log(LogLevels.Fatal, ex);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _log(object sender, LogMessageEventArgs logMessageEventArgs)
        {
            // Trimming runs before the add, so the list can hold MaxLogItems + 1 entries. With
            // MaxLogItems 100 and 101 entries, overflow is 1, one entry is removed and the add
            // brings the count back to 101.
            var overflow = LatestLogs.Count - MaxLogItems;
            if (overflow > 0)
            {
                for (var i = 0; i < overflow; i++)
                {
                    // Each pass removes the entry with the earliest TimeStamp, not the first one
                    // inserted.
                    LatestLogs.Remove(LatestLogs.OrderBy(log => log.TimeStamp).First());
                }
            }

            LatestLogs.Add(logMessageEventArgs);
        }

        /// <summary>
        /// Handler for show message events
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="workplace">The workplace</param>
        /// <param name="isErrorMessage">True if its a error message</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionShowMessage(string message, string workplace, bool isErrorMessage)
        {
            // A null or empty workplace sends to every client; otherwise only clients whose
            // Workplace matches exactly.
            var clients = string.IsNullOrEmpty(workplace)
                ? _clientProcessors
                : _clientProcessors.Where(x => x.Workplace == workplace);

            foreach (var client in clients)
            {
                // The error flag chooses both the result code and the action the client receives.
                if (isErrorMessage)
                    client.SendClientMessage(ResultCode.ERROR, message, ProcessActions.ACTION_SHOW_ERROR_MESSAGE);
                else
                    client.SendClientMessage(ResultCode.SUCCESS, message, ProcessActions.ACTION_SHOW_MESSAGE);
            }
        }

        /// <summary>
        /// Handler for hide message events
        /// </summary>
        /// <param name="workplace">The workplace</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionHideMessage(string workplace)
        {

            // Uses the same workplace rule as HandleActionShowMessage: null or empty reaches all
            // clients.
            foreach (var client in _clientProcessors.Where(x => string.IsNullOrEmpty(workplace) || x.Workplace == workplace))
                client.SendClientMessage(ResultCode.SUCCESS, string.Empty, ProcessActions.ACTION_HIDE_MESSAGE);
        }

        /// <summary>
        /// Handler for the test start
        /// </summary>
        /// <param name="e">The eventargs</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionTestStart(ProductionInterfaceRequestEventArgs e)
        {
          
            // The outer task only launches the async lambda, and nothing here waits on it, so the
            // handler returns before the test starts.
            Task.Factory.StartNew(async () => { await _testProcessor.StartTestAsync(e); });
        }


        /// <summary>
        /// Handler fro the test stop
        /// </summary>
        /// <param name="workplace">The workplace</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionTestStop(string workplace)
        {
            // The stop runs on a background task, so the caller does not wait for it.
            Task.Factory.StartNew(() => { _testProcessor.StopTest(workplace); });
            return;
        }


        /// <summary>
        /// Handler for test notes
        /// </summary>
        /// <param name="workplace">The workplace</param>
        /// <param name="note">The note</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleActionAddNoteToTest(string workplace, string note)
        {
            // The note is passed on in the background, the same way as the stop, and is not
            // awaited.
            Task.Factory.StartNew(() => { _testProcessor.AddNoteToTest(workplace, note); });
        }

        /// <summary>
        /// Reset the given counter
        /// </summary>
        /// <param name="counter">The counter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetCounter(Counter counter)
        {
            try
            {
                // A null counter only logs a warning; nothing is sent to master data.
                if (counter is null)
                {
                    Logger.Log(LogLevels.Warn, "Can`t reset counter. Counter is null!");
                    return;
                }

                Logger.Log(LogLevels.Trace, "Reset counter with ID: " + counter.ClientId + "OperatorName: " + counter.OperatorName);

                // The passed counter object is changed in place, and all four tallies are zeroed
                // before the update is saved.
                counter.ClipTestsIO = 0;
                counter.ClipTestsNIO = 0;
                counter.EmptyTestsIO = 0;
                counter.EmptyTestsNIO = 0;

                // An exception here or above is logged at Error level and swallowed, so the caller
                // gets no sign of failure.
                _masterdataProcessor.UpdateCounter(counter);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        #endregion
    }
}
