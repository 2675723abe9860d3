using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime
{
    /// <summary>
    /// Forwards calls to the backend chosen by Update and runs the teach-by-pressing session. Until
    /// Update has selected a backend, members that use _backend directly throw
    /// NullReferenceException. Only CheckConfigChanged, _receiverProcessor_WriteClipStatus,
    /// GetBoard(string), GetClientSettings, GetStatus, PurgeDatabase and GetInfo accept a missing
    /// backend.
    /// </summary>
    public class MasterdataProcessor : IDisposable
    {
		#region Private
		private ConcurrentDictionary<string, ClipTeachingInfo> _teachingClipInfo;
		private IBackend _backend;
		private IEnumerable<IBackend> _backends;
		private bool _disposed;
		private TeachingMessageBase _teachingMessage;
		private bool _receiveClips;

		#endregion

		#region Events

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnClipListChanged(ClipListChangedEventArgs e)
		{
			// Raised synchronously on the thread that raised the backend event, unlike
			// ClipToTeachDone.
			this.ClipListChanged?.Invoke(this, e);
		}

		#endregion Events


		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the error.
		/// </summary>
		/// <value>The error.</value>
		public string Error { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		/// <summary>
		/// Occurs when [clips exchanged].
		/// </summary>
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public event EventHandler<DataExchangeEventArgs> ClipToTeachDone;

		/// <summary>
		/// Raises the <see cref="E:ClipsExchanged" /> event.
		/// </summary>
		/// <param name="e">The e.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnClipsExchanged(DataExchangeEventArgs e)
		{
			var handler = this.ClipToTeachDone;
			if (handler != null)
			{
				// The handler is copied before the null check, so an unsubscribe cannot null it
				// between check and call. It is invoked on the thread pool so the clip receiver is
				// not blocked. Queued items can run in any order.
				ThreadPool.QueueUserWorkItem(quwi => handler.Invoke(this, e));
			}
		}

		#endregion

		#region ctor dtor

		/// <summary>
		/// The EmptyBackend serves until Update selects the configured backend of the loaded ones.
		/// </summary>
		public MasterdataProcessor()
		{
			_backend = new EmptyBackend();
			LoadBackends();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads the backend's.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadBackends()
        {
            try
            {
                var loader = new BackendLoader();

                // On failure, _backends keeps its previous value, which is null on the first call.
                if (!loader.DoImport(out var error))
                {
                    Logger.Log(LogLevels.Fatal,
                        LocalizableResources.Res.Message_LoadBackendsError + error, LogDestination.All);
                    return;
                }

                // ToList fixes the set, so later lookups and counts do not repeat the import
                // enumeration.
                _backends = loader.GetAllComponents().ToList();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.All);
            }
        }

		/// <summary>
		/// Updates the master data.
		/// </summary>
		/// <param name="backendName">Name of the backend.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(string backendName)
        {
            try
            {
                // When the same backend name is requested again, nothing is reinitialised. If
                // LoadBackends has not filled _backends, FirstOrDefault throws
                // ArgumentNullException, which is logged below.
                if (_backend?.Name != backendName)
                {
                    // string.Equals is ordinal and case-sensitive, so the name must match exactly.
                    var backend = _backends.FirstOrDefault(p => p.Name.Equals(backendName));
                    if (backend == null)
                    {
                        Logger.Log(LogLevels.Fatal, "Backend '" + backendName + "' not found!");
                        return;
                    }
                    Logger.Log(LogLevels.Info, $"Backends found: {_backends.Count()}, using Backend {backend.Name}");

                    if (!backend.Init(true, true))
                    {
                        Logger.Log(LogLevels.Fatal,
                            $"Could not init Backend '{backend.Name}'!");
                        return;
                    }

                    // If board status init fails, the previous backend, if any, stays active and
                    // subscribed.
                    if (backend.InitAllBoardStatus())
                    {
                        Logger.Log(LogLevels.Info, $"Init of board statuses was successful for Backend {backend.Name}");

                        // The handler is removed from the old backend first, so its list changes
                        // are no longer forwarded after the switch.
                        if (_backend != null)
                        {
                            _backend.ClipListChanged -= _backend_ClipListChanged;
                        }
                        _backend = backend;
                        _backend.ClipListChanged += _backend_ClipListChanged;
                    }
                    else
                    {
                        Logger.Log(LogLevels.Fatal,
                            "Init of board statuses not possible, some data in database is corrupt");
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _backend_ClipListChanged(object sender, ClipListChangedEventArgs e)
        {
            OnClipListChanged(e);
        }

        /// <summary>
        /// Gets the master data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MasterData GetMasterData()
        {
            return _backend.GetMasterData();
        }
        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="imageId">The image identifier.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetImage(Guid imageId)
        {
            return _backend.GetImage(imageId);
		}

		/// <summary>
		/// Gets the backend.
		/// </summary>
		/// <returns>IBackend.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IBackend GetBackend()
		{
			return _backend;
		}

		/// <summary>
		/// Sets the clip positions.
		/// </summary>
		/// <param name="msg">The MSG.</param>
		/// <returns>ReturnContainer.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer SetClipPositions(BoardPositioningMessage msg)
		{
			// A null or empty image is rejected before the backend is touched.
			if (string.IsNullOrEmpty(msg.BackgroundImage))
			{
				return new ReturnContainer(ResultCode.FAILURE, LocalizableResources.Res.Message_OperationFailed, null);
			}
			// first update board settings
			var retVal = _backend.SetImage(msg.Board, string.Empty, msg.BackgroundImage);
			if (retVal.Result == ResultCode.FAILURE)
			{
				// if alterning of background failed, return here
				return retVal;
			}

			// Positions are written only after the background image was stored successfully.
			return _backend.SetClipPositions(msg.Board);
		}

		/// <summary>
		/// Gets the clip layout.
		/// </summary>
		/// <param name="layoutId">The layout identifier.</param>
		/// <returns>MatrixConfiguration.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MatrixConfiguration GetMatrixLayout(Guid layoutId)
		{
			return _backend.GetMatrixLayout(layoutId);
		}

		/// <summary>
		/// Sets the matrix layout.
		/// </summary>
		/// <param name="msg">The MSG.</param>
		/// <returns>ReturnContainer.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer SetMatrixLayout(MatrixConfigurationMessage msg)
		{
			if (msg.Configuration == null)
				return new ReturnContainer(ResultCode.FAILURE, LocalizableResources.Res.Message_ConfigurationNotFound, null);
			return _backend.SetMatrixLayout(msg.Board, string.Empty, msg.Configuration);
		}

		/// <summary>
		/// Gets the modules.
		/// </summary>
		/// <returns>ModulesMessage.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModulesMessage GetModules()
		{
			return _backend.GetModules();
		}
		/// <summary>
		/// Gets the critical events before test.
		/// </summary>
		/// <param name="clips">The clips.</param>
		/// <returns>IEnumerable&lt;CriticalEvent&gt;.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<CriticalEvent> GetCriticalEventsBeforeTest(IEnumerable<Clip> clips)
		{
			return _backend.GetCriticalEventsBeforeTest(clips);
		}
		/// <summary>
		/// Sets the modules.
		/// </summary>
		/// <param name="msg">The MSG.</param>
		/// <returns>ReturnContainer.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer SetModules(ModulesMessage msg)
		{
			if (msg.Modules == null)
				return new ReturnContainer(ResultCode.FAILURE, LocalizableResources.Res.Message_ModuleNotFound, null);
			// Backend exceptions are turned into a failure container carrying the exception
			// message instead of propagating.
			try
			{
				return _backend.SetModules( msg.Modules);
			}
			catch (Exception ex)
			{
				return new ReturnContainer(ResultCode.FAILURE, ex.Message, null);
			}
		}
		/// <summary>
		/// Sets the clip positions.
		/// </summary>
		/// <param name="masterData">The master data.</param>
		/// <returns>ReturnContainer.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer SetMasterData(MasterData masterData)
		{
			return _backend.SetMasterData(masterData);
		}

		/// <summary>
		/// Deletes the master data.
		/// </summary>
		/// <returns>ReturnContainer.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer DeleteMasterData()
		{
			return _backend.DeleteAllMasterData();
		}


		/// <summary>
		/// Starts the clip exchange.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartClipExchange(TeachingMessageBase teachingMessage)
		{
			// Each start discards the counts of any earlier session.
			_teachingClipInfo = new ConcurrentDictionary<string, ClipTeachingInfo>();
			_receiveClips = true;
			_teachingMessage = teachingMessage;
		}

		/// <summary>
		/// Stops the clip exchange.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopClipExchange()
		{
			_receiveClips = false;
		}

		/// <summary>
		/// Data the exchange.
		/// </summary>
		/// <param name="msg">The message.</param>
		/// <returns>DataContainer.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer DoClipExchange(ClipTeachingMessage msg)
		{
			// The null check comes first because msg.Type is read next.
			if (msg == null)
				return new ReturnContainer(ResultCode.FAILURE, LocalizableResources.Res.Message_DataExchangeMessageMissing, null);
			
			var msgType = msg.Type;
			switch (msgType)
			{
				case MessageType.SET_BOARD_POSITIONS:
					// This message type performs a clip exchange between the old and the new clip.
					return _backend.ExchangeClips(msg.OldClip, msg.NewClip);

				case MessageType.EXCHANGE_CLIP_ADDRESS_BY_POSITIONS:
					return _backend.ExchangeClipAddress(msg.OldClip, msg.Address);
				default:
					// Any other message type is answered with a failure and the backend is not
					// called.
					return new ReturnContainer(ResultCode.FAILURE, $"Message type not supported: {msg.Type}", null);
			}
		}

		/// <summary>
		/// Checks the state of the configuration.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckConfigChanged()
		{
			_backend?.CheckConfigChanged();
		}

		/// <summary>
		/// Receiver_s the clip received.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void receiver_ClipReceived(object sender, ClipReceivedEventArgs e)
		{
			// _teachingClipInfo is null until StartClipExchange runs. This flag is the only guard
			// against using it before then.
			if (!_receiveClips)
			{
				return;
			}

			try
			{
				foreach (var clipStatus in e.Clips)
				{
					// TryAdd can fail only when another caller added the same address after the
					// ContainsKey check. In that case the entry already exists and the indexer
					// below still finds it.
					if (!_teachingClipInfo.ContainsKey(clipStatus.Address))
					{
						if (!_teachingClipInfo.TryAdd(clipStatus.Address, new ClipTeachingInfo()))
						{
							Logger.Log(LogLevels.Warn, $@"Clip address ""{clipStatus.Address}"" ignored");
						}
					}

					ClipTeachingInfo itemInfo = _teachingClipInfo[clipStatus.Address];
					
					// The press window is measured from the first press, not the last. For
					// example, with PressCountTimeout 5, a first press at t=0s and an event at
					// t=6s, the difference is 6 > 5, so the count starts over. An entry whose
					// first press is still DateTime.MinValue gives a very large difference and is
					// reset as well.
					var difference = clipStatus.TimeStamp - itemInfo.FirstPressTimeStamp;
					if (difference.TotalSeconds > this._teachingMessage.PressCountTimeout)
					{
						itemInfo.Reset();
					}
					if (clipStatus.State == ClipState.Pressed)
					{
						// The first press time is set only once per window, so further presses do
						// not extend the timeout.
						var firstTimeStamp = itemInfo.FirstPressTimeStamp;
						if (firstTimeStamp.Equals(DateTime.MinValue))
						{
							itemInfo.FirstPressTimeStamp = clipStatus.TimeStamp;
						}

						itemInfo.LastPressTimeStamp = clipStatus.TimeStamp;
					}
					else if (clipStatus.State == ClipState.NotPressed)
					{
						// Press length is the time from the latest press to this release, and both
						// bounds are exclusive. For example, with MinPressDuration 0.1 and
						// MaxPressDuration 2, a release 0.5s after the press counts, while one
						// exactly 2s after does not. A release with no recorded press measures
						// from DateTime.MinValue and is far too long to count.
						var duration = clipStatus.TimeStamp - itemInfo.LastPressTimeStamp;
						if (duration.TotalSeconds > this._teachingMessage.MinPressDuration)
						{
							if (duration.TotalSeconds < this._teachingMessage.MaxPressDuration)
							{
								itemInfo.PressReleaseCount++;
							}
						}
					}

					// This is checked for every status, pressed or released. The entry is removed
					// as soon as the threshold is reached, so the next press of the same address
					// starts a new count from zero.
					if (itemInfo.PressReleaseCount >= this._teachingMessage.MinPressCount)
					{
						// This clip shall be passed to the server / client
						var response =
							Helper.Serialize(new TeachingMessageBase(MessageType.NEW_TEACH_CLIP_RECOGNIZED, clipStatus.Address), false);

						var container = new DataContainer(ProcessActions.NEW_TEACH_CLIP_RECOGNIZED, response);

						ClipTeachingInfo removedItemInfo;
						_teachingClipInfo.TryRemove(clipStatus.Address, out removedItemInfo);

						this.OnClipsExchanged(new DataExchangeEventArgs(container));
					}
				}
			}
			catch (Exception ex)
			{
				// An exception stops processing of the remaining clips in this batch. It is only
				// logged and is not passed to the sender.
				Logger.Log(LogLevels.Fatal, ex);
			}
		}

		/// <summary>
		/// Handles the WriteClipStatus event of the receiverProcessor control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ClipStatusEventArgs" /> instance containing the event data.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void _receiverProcessor_WriteClipStatus(object sender, ClipStatusEventArgs e)
		{
			_backend?.WriteClipStatus(e.ClipStatus);
		}

		/// <summary>
		/// get board with specified name
		/// </summary>
		/// <param name="board">name of the desired board</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Board GetBoard(string board)
		{
			if (_backend == null)
			{
				return null;
			}
			return _backend.GetBoard(board);
		}

		/// <summary>
		/// get board with specified id
		/// </summary>
		/// <param name="boardId">id of the desired board</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Board GetBoard(Guid boardId)
		{
			return _backend.GetBoard(boardId);
		}

		/// <summary>
		/// Clean ClipStatusLog
		/// </summary>
		/// <param name="board"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CleanClipStatusLog(string board)
		{
			// Cleaning by board passes no purge duration.
			_backend.CleanClipStatusLog(board, null);
		}

		/// <summary>
		/// Clean ClipStatusLog
		/// </summary>
		/// <param name="purgeDuration"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CleanClipStatusLog(int purgeDuration)
		{
			// Cleaning by age passes an empty board name.
			_backend.CleanClipStatusLog(string.Empty, purgeDuration);
		}

		/// <summary>
		/// Gets the known client ids
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<string> GetClientIds()
		{
			return _backend.GetClientIds();
		}

		/// <summary>
		/// Get client settings for client well known by client id
		/// </summary>
		/// <param name="clientId">the client id</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClientSetting GetClientSetting(string clientId)
		{
			return _backend.GetBackendClientSetting(clientId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool DeleteClientId(string clientId, out string error)
		{
			return _backend.DeleteClientId(clientId, out error);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Base.ClientSettings.ClientSettings GetClientSettings(string clientId)
		{
			return _backend?.GetClientSetting(clientId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer SetClientSettings(string clientId, Base.ClientSettings.ClientSettings settings)
		{
			return _backend.SetClientSetting(clientId, settings);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetClipsCount()
		{
			return _backend.GetClipsCount();
		}

		/// <summary>
		/// Get clips according board and sub boards
		/// </summary>
		/// <param name="board"></param>
		/// <param name="subBoards"></param>
		/// <param name="kskType"></param>
		/// <param name="error">returns an error description if an error occured</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Clip> GetClips(string board, List<string> subBoards, string kskType, out string error)
		{
			error = string.Empty;

			var retval = _backend.GetClipsOnBoard(board, kskType);
			// A missing main board is an error only when there are no sub boards. With sub boards
			// it counts as empty. For example, board A missing plus sub board B with 3 clips
			// returns those 3 clips. A missing sub board fails the whole call. subBoards must not
			// be null.
			if (retval == null && !subBoards.Any())
			{
				error = "Board " + board +  " not found";
				return null;
			}

			if (retval == null)
			{
				retval = new List<Clip>();
			}
			foreach(var subBoard in subBoards)
			{
				var subClips = _backend.GetClipsOnBoard(subBoard, kskType);
				if (subClips == null)
				{
					error = "Board " + subBoard + " not found";
					return null;
				}
				retval.AddRange(subClips);
			}
			// Boards that exist but hold no clips also end here. The message lists the sub boards
			// first, then the main board.
			if (!retval.Any())
			{
				error = "No clips found to be test on boards: " + string.Join(",", subBoards.Concat(new List<string>() { board })) + "!";
				return null;
			}
			return retval;
		}

		/// <summary>
		/// get state and content of counter
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<Counter> GetCounter()
		{
			// A null result from the backend becomes an empty list, so callers can enumerate
			// without a null check.
			return _backend.GetCounter() ?? new List<Counter>();
		}

		/// <summary>
		/// Gets a specific user counter
		/// </summary>
		/// <param name="clientId">the client id</param>
		/// <param name="operatorName">the name of the operator</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Counter GetUserCounter(string clientId, string operatorName)
		{
			return _backend.GetUserCounter(clientId, operatorName);
		}

		/// <summary>
		/// Gets a specific client counter
		/// </summary>
		/// <param name="clientId">the client id</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Counter GetClientCounter(string clientId)
		{
			return _backend.GetClientCounter(clientId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateCounter(Counter counter)
		{
			_backend.UpdateCounter(counter);
		}

		/// <summary>
		/// Get ADAT test data
		/// </summary>
		/// <param name="from">Maybe null. Selection period start</param>
		/// <param name="to">Maybe null. Selection period stop</param>
		/// <returns>Task with IEnumerable of ADAT test data rows</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Task<IEnumerable<ADAT_TestData>> GetAdatTestData(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int current, int toDo)> progress = default)
		{
			return _backend.GetAdatTestData(from, to, cancellationToken, progress);
		}

		/// <summary>
		/// Get all clip logs
		/// </summary>
		/// <param name="from">Maybe null. Selection period start</param>
		/// <param name="to">Maybe null. Selection period stop</param>
		/// <returns>Task with IEnumerable of clip logs</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<IEnumerable<ClipLog>> GetClipLog(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int current, int toDo)> progress = default)
		{
			return await _backend.GetClipLog(from, to, cancellationToken, progress);
		}

		/// <summary>
		/// Get all clipstatus logs
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetClipStatusLog(IEnumerable<Clip> clips, int latencyPeriod, DateTime? startDateTime)
		{
			_backend.GetClipStatusLog(clips, latencyPeriod, startDateTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteBoardStatus(string board, BoardStatus status)
		{
			_backend.WriteBoardStatus(board, status);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoardStatus ReadBoardStatus(string board)
		{
			return _backend.ReadBoardStatus(board);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteClipsToTest(ExportTest exportTest)
		{
			 _backend.WriteClipsToTest(exportTest);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteCliplog(ExportTest exportTest)
		{
			 _backend.WriteClipLog(exportTest);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PurgeDatabase(PurgeConfiguration configuration)
		{
			// Dictionary.Add throws ArgumentException on a repeated element type, so duplicate
			// entries abort the purge before the backend is called.
			var purgeBits = new Dictionary<PurgeElementTypes, bool>();
			foreach (var element in configuration.Elements)
			{
				purgeBits.Add(element.Type, element.IsActive);
			}
			if (_backend != null)
			{
				_backend.PurgeDatabase(configuration.MaxEntryAge, purgeBits);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<ClipStatus> InitializeBoard(Board board)
		{
			try
			{
				// null means there is nothing to update; callers must tell it apart from an empty
				// list.
				if (board.Status == BoardStatus.ACTIVE || board.Status == BoardStatus.INACTIVE)
				{
					// No change update if no change happens
					return null;
				}

				var clipAddresses = board.Clips.Select(clip => clip.Address).ToList();
				var clips = _backend.GetClipStatusList(clipAddresses);
				// Only statuses not already NotPressed are kept, switched to NotPressed and written,
				// so the result lists exactly the clips that changed. For example, 5 clips with 2
				// pressed gives 2 written and returned.
				clips.RemoveAll(cs => cs.State == ClipState.NotPressed);
				clips.ForEach(cs => cs.State = ClipState.NotPressed);
				_backend.WriteClipStatus(clips);
				return clips;
			}
			catch (Exception ex)
			{
				// Only the message is logged, and the caller receives null just as in the
				// no-change case.
				Logger.Log(LogLevels.Fatal, ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Restore configuration backup
		/// </summary>
		/// <param name="configurationBackup">
		/// The configuration backup that shall be restored
		/// </param>
		/// <returns>
		/// <see cref="ReturnContainer"/> with result of the operation
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer RestoreConfigurationBackup(ConfigurationBackup configurationBackup)
		{
			return _backend.RestoreConfigurationBackup(configurationBackup);
		}

		/// <summary>
		/// Restore traceability backup
		/// </summary>
		/// <param name="traceabilityBackup">
		/// The traceability backup that shall be restored
		/// </param>
		/// <returns>
		/// <see cref="ReturnContainer"/> with result of the operation
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ReturnContainer RestoreTraceabilityBackup(TraceabilityBackup traceabilityBackup)
		{
			return _backend.RestoreTraceabilityBackup(traceabilityBackup);
		}

		/// <summary>
		/// Create configuration backup
		/// </summary>
		/// <returns>
		/// A <see cref="ConfigurationBackup"/> that contains 
		/// all data
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConfigurationBackup CreateConfigurationBackup()
		{
			return _backend.CreateConfigurationBackup();
		}

		/// <summary>
		/// Create traceability backup
		/// </summary>
		/// <returns>
		/// A <see cref="TraceabilityBackup"/> that contains 
		/// all data
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<TraceabilityBackup> CreateTraceabilityBackup()
		{
			var backup = await _backend.CreateTraceabilityBackup();
			return backup;
		}

		/// <summary>
		/// Gets the information.
		/// </summary>
		/// <returns>XElement.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XElement GetInfo()
		{
			// The root element is named after the runtime type, so a subclass changes the element
			// name.
			var retVal = new XElement(GetType().Name);

			if (_backend != null)
			{
				retVal.Add(_backend.GetInfo());
			}
			else
			{
				retVal.Add(new object[]
					{"ServiceType",
					 "CLIPTRONIC"});
			}
			return retVal;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatusMessage GetStatus()
		{
			return _backend?.GetStatus();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateClipStatusLogging(bool isEnabled)
		{
			_backend.ClipStatusLogEnabled = isEnabled;
		}

		#region IDispose

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing.
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				Logger.Log(LogLevels.Trace, "MasterdataProcessor dispose call");
				if (_backend != null)
				{
					// The handler is detached before disposing, so the disposed backend cannot
					// raise events into this instance.
					_backend.ClipListChanged -= _backend_ClipListChanged;
					_backend.Dispose();
					_backend = null;
				}
				Logger.Log(LogLevels.Trace, "MasterdataProcessor disposed");
			}
			_disposed = true;
		}
		
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#endregion

		#region Event Handlers

		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public event EventHandler<ClipListChangedEventArgs> ClipListChanged;
		#endregion
	}
}
