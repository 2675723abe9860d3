/*
 * A do-nothing IBackend, exported through MEF, that lets composition succeed when no real backend
 * is present. Query methods mostly return null, an empty collection, false, zero or
 * BoardStatus.Unknown. Write, settings and logging methods discard their input. Most methods
 * returning ReturnContainer report ResultCode.Error with a LogTexts message followed by Name.
 * Init, InitAllBoardStatus, TestConnection and SetClientSetting report success, so startup and
 * connection checks can go ahead against this backend.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Reflection;

// Common Framework
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Interfaces;

using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.XMLExport;

namespace DORLELIO.Cliptest.Service.Runtime
{
    /// <summary>
    /// An Empty Backend to inhibit the MEF from crashing.
    /// It will present itself as an empty Frontend without Functionality
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IBackend))]
    public partial class EmptyBackend : IBackend, IDisposable
    {
        /// <summary>
        /// No UI element exists, so any host that shows the backend's UI receives null and must
        /// handle it.
        /// </summary>
        public object UiElement => null;

        #region Events
        /// <summary>
        /// These events are declared to meet the interface, but no code in this class raises them,
        /// so subscribers are never called.
        /// </summary>
        public event EventHandler<ClipListChangedEventArgs> ClipListChanged;
        public event EventHandler<EventArgs> SettingsChanged;
        public event EventHandler<BackendErrorEventArgs> ErrorOccured;
        #endregion Events

        /// <summary>
        /// This is stored when set, but no method here reads it, so turning it on has no effect.
        /// </summary>
        public bool ClipStatusLogEnabled { get; set; } = false;

        /// <summary>
        /// Name is also appended to each "not supported" error message below, so the message ends
        /// with this backend's display name.
        /// </summary>
        public string Name => LogTexts.Get(1994);

        public string Description => LogTexts.Get(2022);

        /// <summary>
        /// This reports success whatever flags are passed and builds no data model, so startup code
        /// that checks the result carries on.
        /// </summary>
        public bool Init(bool initClipStatus, bool createDataModel = false)
        {
            return true;
        }

        public void SaveSettings()
        {
        }

        public void UpdateSettings()
        {
        }

        public bool InitAllBoardStatus()
        {
            return true;
        }

        /// <summary>
        /// The out error is set to an empty string and true is returned, so a connection test
        /// always passes.
        /// </summary>
        public bool TestConnection(out string error)
        {
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Like the other getters returning reference types, this gives null rather than an empty
        /// object, so callers must check for null before they use the result.
        /// </summary>
        public MasterData GetMasterData()
        {
            return null;
        }

        public string GetImage(Guid imageId)
        {
            return null;
        }

        public MatrixConfiguration GetMatrixLayout(Guid layoutId)
        {
            return null;
        }

        public ModulesMessage GetModules()
        {
            return null;
        }

        public ReturnContainer SetModules(IEnumerable<DORLELIO.Cliptest.Base.DataTypes.Module> modules)
        {
            // Each refused operation builds its message the same way: the LogTexts entry
            // concatenated with Name, with no separator added between them.
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ReturnContainer SetMasterData(MasterData masterData)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ReturnContainer DeleteAllMasterData()
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        #region Board

        public Board GetBoard(string board)
        {
            return null;
        }

        public List<string> CheckModules(List<string> modules)
        {
            // This returns null rather than echoing the input list, so a caller that filters
            // modules through it gets no list at all.
            return null;
        }

        public Board GetBoard(Guid boardId)
        {
            return null;
        }

        public IEnumerable<int> GetClipsToTest(string variant, string boardTitle)
        {
            return null;
        }

        public IEnumerable<int> GetClipsToTest(List<string> modules)
        {
            return null;
        }

        public void CleanClipStatusLog(string board, int? purgeDuration)
        {
        }

        public IEnumerable<string> GetClientIds()
        {
            return null;
        }

        public ClientSettings GetClientSetting(string clientId)
        {
            return null;
        }

        public List<Clip> GetClipsOnBoard(string board, string kskType)
        {
            return null;
        }

        public HashSet<string> GetClipList()
        {
            // Unlike most getters here, this returns an empty set rather than null, so iterating
            // over it is safe and simply yields nothing.
            return new HashSet<string>();
        }

        public void GetClipStatusLog(IEnumerable<Clip> clips, int latencyPeriod, DateTime? startDateTime)
        {
        }

        public void WriteBoardStatus(string board, BoardStatus status)
        {
        }

        public BoardStatus ReadBoardStatus(string board)
        {
            // Unknown is the only status ever reported, because WriteBoardStatus keeps nothing.
            return BoardStatus.Unknown;
        }

        public Variant GetVariant(string variant)
        {
            return null;
        }

        public List<Variant> GetVariants()
        {
            return null;
        }

        public void WriteClipLog(ExportTest exportTest)
        {
        }

        public void WriteClipsToTest(ExportTest exportTest)
        {
        }

        public void PurgeDatabase(int maxEntryAge, Dictionary<PurgeElementTypes, bool> data)
        {
        }

        public bool CheckDatabaseContainsData()
        {
            // False tells callers that the database holds no data.
            return false;
        }

        public ReturnContainer RestoreConfigurationBackup(ConfigurationBackup configurationBackup)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ReturnContainer RestoreTraceabilityBackup(TraceabilityBackup traceabilityBackup)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ConfigurationBackup CreateConfigurationBackup()
        {
            return null;
        }

        public IEnumerable<CriticalEvent> GetCriticalEventsBeforeTest(IEnumerable<Clip> clips)
        {
            // An empty list, not null, so callers iterating for critical events find none.
            return new List<CriticalEvent>();
        }

        public Task<TraceabilityBackup> CreateTraceabilityBackup()
        {
            // This returns an already-completed task whose result is null, so awaiting it finishes
            // at once and yields null.
            return Task.FromResult<TraceabilityBackup>(null);
        }

        public ReturnContainer SetImage(Board board, string comment, string data)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ReturnContainer SetClipPositions(Board board)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ReturnContainer SetMatrixLayout(Board board, string comment, MatrixConfiguration matrixLayout)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ReturnContainer ExchangeClips(Clip oldClip, Clip newClip)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public ReturnContainer ExchangeClipAddress(Clip clip, string address)
        {
            return new ReturnContainer(ResultCode.Error, LogTexts.Get(2104) + Name);
        }

        public void WriteClipStatus(ClipStatus clipStatus)
        {
        }

        public void WriteClipStatus(IEnumerable<ClipStatus> clipStatusList)
        {
        }

        public ReturnContainer SetClientSetting(string clientId, ClientSettings settings)
        {
            // Unlike the other setters, this reports Ok even though the settings are discarded.
            return new ReturnContainer(ResultCode.Ok);
        }


        public List<ClipStatus> GetClipStatusList(List<string> addresses)
        {
            return null;
        }
        #endregion Board

        #region Info

        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <returns>the infomationen</returns>
        public XElement GetInfo()
        {
            //Add name and description
            var element = new XElement(LogTexts.Get(2142));
            // The root element is created before the try, so if adding a child throws, the
            // children added so far stay in place and the exception is appended as one more child.
            try
            {
                // The first child always carries bool.FalseString, whichever element name LogTexts
                // supplies for it.
                element.Add(new XElement(LogTexts.Get(2160), bool.FalseString));
                element.Add(new XElement(LogTexts.Get(2174), Name));
                element.Add(new XElement(LogTexts.Get(2186), Description));
                // This reads the name and version of the assembly containing this class, not those
                // of the caller.
                var assemblyName = Assembly.GetExecutingAssembly().GetName();
                element.Add(new XElement(LogTexts.Get(2212), assemblyName.Name));
                element.Add(new XElement(LogTexts.Get(2240), assemblyName.Version));
                return element;
            }
            catch (Exception ex)
            {
                element.Add(new XElement(LogTexts.Get(2274), ex));
            }
            return element;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <returns>the status</returns>
        public StatusMessage GetStatus()
        {
            // The message is built before the try so that the catch branch can fill in the same
            // instance.
            var message = new StatusMessage
            {
                Name = Name,
                Description = StatusMessageDescriptions.NETSEC_NECO_Monitor_Enabled
            };

            try
            {
                // Status is always false for this backend, so any status display shows it as not
                // active.
                message.Status = false;

                return message;
            }
            catch (Exception ex)
            {
                message.Status = false;
                // The exception is formatted into a LogTexts template and attached under the
                // CheckLog key.
                message.StatusDetails.Add(new StatusDetail { Key = StatusDetailKeys.CheckLog, Value = string.Format(LogTexts.Get(2288), ex) });
                return message;
            }
        }
        #endregion Info


        #region Counter

        public IEnumerable<ADAT_TestData> GetAdatTestData(DateTime from, DateTime to, string connectionString)
        {
            // The date range and connection string are ignored and an empty list is returned, so
            // report code gets no rows rather than null.
            return new List<ADAT_TestData>();
        }

        public IEnumerable<ClipLog> GetClipLog(DateTime from, DateTime to, string connectionString)
        {
            return new List<ClipLog>();
        }

        public IEnumerable<Counter> GetCounter()
        {
            // Null, not an empty sequence: callers enumerating counters must check for null first.
            return null;
        }

        public Counter GetUserCounter(string clientId, string user)
        {
            return null;

        }

        public Counter GetClientCounter(string clientId)
        {
            return null;
        }

        /// <summary>
        /// The counter passed in is discarded, so later reads of that counter still return null.
        /// </summary>
        public void UpdateCounter(Counter counter)
        {
        }
        #endregion Counter

        public int GetClipsCount()
        {
            // Always zero, since this backend holds no clips.
            return 0;
        }


        #region IDisposable Support
        /// <summary>
        /// This tracks whether Dispose has already run so that repeated calls do nothing.
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// There is nothing to release, so this only sets the flag, whether disposing is true or
        /// false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // This tells the garbage collector that finalization is not needed for this instance
            // once Dispose has run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
