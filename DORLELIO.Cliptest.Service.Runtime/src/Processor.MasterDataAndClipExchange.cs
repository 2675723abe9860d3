/*
 * Guards and coordinates master data changes and clip teaching across the master data processor,
 * the test processor and the receiver. Master data writes and deletes are refused while tests are
 * running, and database purges are skipped in that case. A write is also refused shortly after a
 * test finishes. After a successful write or clip exchange, the receiver is given a fresh clip
 * list so it works against current data. Clip exchange wires event handlers between the receiver,
 * the master data processor and the requesting client, and each start first runs the stop path.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Interfaces;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public partial class Processor : IDisposable
    {
        #region [====  Public methods  ====]
        /// <summary>
        /// Writes new master data to master data file.
        /// </summary>
        /// <param name="data">The master data object to set.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnContainer SetMasterData(MasterData data)
        {
            const string _CALLER = "Processor.setMasterData()";
            ReturnContainer ret;

            string msg = null;
            try
            {
                Logger.Log(LogLevels.Debug, $"Processor in {_CALLER}.", LogDestination.Local);
                // A write only proceeds when isTestRunning() is true; otherwise it fails with a
                // null message and the master data processor is not called.
                if (this.isTestRunning())
                {
                    if (_testProcessor.CountRunningTests() > 0)
                    {
                        msg = "Master data cannot be changed since a test is in progress.";
                        Logger.Log(LogLevels.Warn, msg, LogDestination.Local);
                        return new ReturnContainer(ResultCode.Fail, msg);
                    }

                    // check, how long ago the last test did finish
                    TimeSpan ts;
                    // Picks the most recently finished test by FinishTime; with no tests at all,
                    // the cooldown check is skipped.
                    var t = _testProcessor.GetAllTests().OrderByDescending(t => t.FinishTime).FirstOrDefault();
                    if (t != null)
                    {
                        ts = DateTime.UtcNow - t.FinishTime;
                        // Enforces a five second gap after the last finish: a test that finished
                        // 3.2 s ago gives "3.2 sec since last test did finish" and a Fail result,
                        // while 5.0 s or more lets the write go on.
                        if (ts.TotalSeconds < 5)
                        {
                            msg = $"{_CALLER}: {ts.TotalSeconds:F1} sec since last test did finish - master data not saved.";
                            Logger.Log(LogLevels.Warn, msg, LogDestination.Local);
                            return new ReturnContainer(ResultCode.Fail, msg);
                        }
                    }
                }
                else
                {
                    return new ReturnContainer(ResultCode.Fail, msg);
                }

                ret = _masterdataProcessor.SetMasterData(data);
                if (ret.Result == ResultCode.Ok)
                {
                    // Reads the master data back from the processor rather than using the passed
                    // object, so board use and the clip list follow the processor's current data.
                    var boards = _masterdataProcessor.GetMasterData()?.Boards;
                    if (boards != null)
                    {
                        this.setBoardInUse(boards.Select(c => c.Name));
                    }
                    _receiver.SetNewClipList(this.getClipList());
                }
                Logger.Log(LogLevels.Debug, $"Leaving {_CALLER}", LogDestination.Local);

            }
            catch (Exception exc)
            {
                const LogLevels _LL = LogLevels.Error;
                const LogDestination _LD = LogDestination.Local;
                var s = "";
                // Any exception is logged with an empty message and returned inside a Fail
                // container, so callers get a result instead of a throw.
                Logger.Log(_LL, s, exc, _LD);
                ret = new ReturnContainer(ResultCode.Fail, s, exc);
            }

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnContainer DeleteMasterData()
        {
            if (_testProcessor.CountRunningTests() > 0)
            {
                return new ReturnContainer(ResultCode.Fail, "Master data cannot be changed since a test is in progress.");
            }

            // Board usage is cleared before the delete is attempted, even if the delete then
            // fails.
            _boardUses?.Clear();
            return _masterdataProcessor.DeleteMasterData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartClipExchange(ClientProcessor client, TeachingMessageBase teachingMessage)
        {
            // Running the stop path first detaches handlers left from an earlier exchange, so a
            // repeated start does not subscribe them twice.
            this.StopClipExchange(client);

            // Handlers are wired only when isTestRunning() is true, but the exchange itself is
            // started in either case.
            if (this.isTestRunning())
            {
                _masterdataProcessor.ClipToTeachDone += client.MasterdataProcessor_ClipToTeachDone;
                _receiver.ClipReceived += _masterdataProcessor.receiver_ClipReceived;
            }
            _masterdataProcessor.StartClipExchange(teachingMessage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopClipExchange(ClientProcessor client)
        {
            var _test = this.isTestRunning();
            // The client's ClipToTeachDone handler is detached only when hasContext() is false;
            // the receiver handler below is always detached.
            if (!this.hasContext())
            {
                _masterdataProcessor.ClipToTeachDone -= client.MasterdataProcessor_ClipToTeachDone;
            }
            _receiver.ClipReceived -= _masterdataProcessor.receiver_ClipReceived;
            _masterdataProcessor.StopClipExchange();
        }

        /// <summary>
        /// Does a clip exchange - delegates the callback.
        /// </summary>
        /// <param name="msg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnContainer DoClipExchange(ClipTeachingMessage msg)
        {
            var ret = _masterdataProcessor.DoClipExchange(msg);
            if (ret.Result == ResultCode.Ok)
            {
                var list = this.getClipList();
                // A null or empty clip list is not pushed, so the receiver keeps its previous
                // list, while the test processor is still told about the exchange.
                if(list != null && list.Any()) 
                {
                    _receiver.SetNewClipList(list);
                }
                _testProcessor.DoClipExchange(msg);
            }
            return ret;
        }

        /// <summary>
        /// Delegates call to <see cref="MasterdataProcessor.PurgeDatabase(PurgeConfiguration)"/>.
        /// </summary>
        /// <param name="configuration"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PurgeDatabase(PurgeConfiguration configuration)
        {
            // If _testProcessor is null, the lifted comparison null > 0 is false, so the purge
            // goes ahead; with one running test, it is skipped and only logged.
            if (_testProcessor?.CountRunningTests() > 0)
            {
                Logger.Log(LogLevels.Info, "Test processor running test during purge.", LogDestination.Local);
                return;
            }
            _masterdataProcessor?.PurgeDatabase(configuration);
        }
        #endregion
    }
}
