/*
 * Records board status, test results and clip status into the backend's shared lists and JSON
 * files, and shuts the backend down on disposal. Board status changes update the matching entry in
 * Boards and persist the whole list. Finished tests are reduced to one record per clip address and
 * written to a JSON file named after the test's finish time. Clip status updates replace the entry
 * for their address in ClipStatus and, when logging is enabled, append history entries to
 * ClipStatusLogs; both lists are guarded by Monitor with a timeout, and every such update ends by
 * setting RuntimeDataChanged.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Service.Backend.Base
{
	using DORLELIO.Cliptest.Base.DataTypes;
	using DORLELIO.Cliptest.Base.Misc;
	using DORLELIO.Cliptest.Base.XMLExport;
	using Interfaces;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Threading;

	/// <summary>
	/// Provides functionality related to the backend.
	/// </summary>
	public abstract partial class BackendBase : IBackend, IDisposable
	{
		#region Methods

		public virtual void WriteBoardStatus(string board, BoardStatus status)
		{
			//Always set the Status in ServerBoardList as this is the most acurate list representing the current state.
			try
			{
				// An empty or null board name is accepted only when exactly one board exists, and
				// then that board is taken whatever its title; otherwise the first board whose
				// Title matches is used.
				var resultBoard =
					string.IsNullOrEmpty(board) && Boards.Count == 1
						? Boards.FirstOrDefault()
						: Boards.FirstOrDefault(b => b.Title == board);

				// An unknown board only produces a warning, and nothing is saved.
				if (resultBoard == null)
				{
					var msg = $"Board={board} not found in Masterdata";
					Logger.Log(LogLevels.Warn, msg, LogDestination.File);
					return;
				}

				resultBoard.Status = status;
				// The entire Boards list is saved after each single status change.
				SaveListToJson(Boards);
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed, so callers cannot tell whether the status was
				// stored.
				Logger.Log(LogLevels.Error, ex, LogDestination.File);
			}
		}

		public virtual void WriteClipLog(ExportTest exportTest)
		{
			try
			{
				if (exportTest == null)
				{
					Logger.Log(LogLevels.Error, $"Error writing cliplog - test is null", LogDestination.File);
					return;
				}
				// Converting to local times first means both the duration and the file name below
				// use local times.
				exportTest = exportTest.ToLocalTimes();
				List<ClipLog> clipLogs = new List<ClipLog>();
				// Only the first clip per address is kept, so clips with addresses 5, 5, 7 produce
				// two log entries. TestDuration is the finish minus start time in whole seconds;
				// for example, 90.6 s becomes 91. Null KSK, variant or workplace names are stored
				// as empty strings.
				var groups = exportTest.ClipsToTest.Clips.GroupBy(c => c.Address).Select(g => g.First());
				clipLogs.AddRange(groups.Select(clip => new ClipLog()
				{
					ID = exportTest.Information.Id,
					Board = exportTest.Information.BoardName,
					CreateTime = DateTime.Now,
					KSK = exportTest.Information.KSKName == null ? "" : exportTest.Information.KSKName,
					KSKType = exportTest.Information.VariantName == null ? "" : exportTest.Information.VariantName,
					TestDuration = (int)Math.Round((exportTest.Information.TestFinishTime - exportTest.Information.TestStartTime).TotalSeconds, 0),
					Workplace = exportTest.Information.Workplace == null ? "" : exportTest.Information.Workplace,
					LED = clip.LED,
					ProcessStatus = exportTest.Information.Status.ToString(),
					SwitchKey_Number = clip.Address,
					TriggerCount = clip.CliptestTriggerCount,
					X_Axis = clip.X,
					Y_Axis = clip.Y,
					TestType = exportTest.Information.Type
				}));

				// The file name depends only on the finish time formatted with DateTimeFormat.
				var adatClipLogFilePath = Path.Combine(BackendClipLogFolderPath, "ClipLog_" + (exportTest?.Information.TestFinishTime.ToString(DateTimeFormat)) + ".json");

				try
				{
					// This inner catch reports the target path, while the outer one catches
					// failures while building the records.
					SaveListToJson(clipLogs, adatClipLogFilePath);
				}
				catch (Exception ex)
				{
					Logger.Log(LogLevels.Error, "Could not create file " + adatClipLogFilePath, ex, LogDestination.File);
				}
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
			}
		}

		public virtual void WriteClipStatus(ClipStatus clipStatus)
		{
			try
			{
				// While master data is being set, the update is dropped entirely, yet the finally
				// block still marks runtime data as changed.
				if (_masterdataSetInProgress)
				{
					return;
				}

				// If the lock is not obtained within ListLockTimeoutMs, the update is lost and
				// only a warning is logged.
				if (Monitor.TryEnter(ClipStatus, ListLockTimeoutMs))
				{
					try
					{
						// Removing before adding keeps one entry per address and moves the newest
						// entry to the end of the list.
						ClipStatus clipStatusToRemove = ClipStatus.FirstOrDefault(cs => cs.Address.Equals(clipStatus.Address));

						if (clipStatusToRemove != null)
						{
							ClipStatus.Remove(clipStatusToRemove);
						}

						ClipStatus.Add(clipStatus);
					}
					catch (Exception ex)
					{
						Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
					}
					finally
					{
						Monitor.Exit(ClipStatus);
					}
				}
				else
				{
					Logger.Log(LogLevels.Warn, "Couldn´t aquire lock on ClipStatus in WriteClipStatus", LogDestination.File);
				}

				// If ClipStatusLog isn´t enabled, there´s nothing more left to do
				if (!this.ClipStatusLogEnabled)
				{
					return;
				}

				if (Monitor.TryEnter(this.ClipStatusLogs, ListLockTimeoutMs))
				{
					try
					{
						// Limit the size of ClipStatusLog to the maximum number of entries
						var count = ClipStatusLogs.Count;
						// Exceeding the maximum clears the whole log instead of trimming it, and
						// the entries added below follow straight after.
						if (count > this._maximumClipStatusLogEntries)
						{
							Logger.Log(LogLevels.Warn, $"Too much entries for ClipStatusLog. Deleting {count} entries.", LogDestination.File);
							ClipStatusLogs.Clear();
						}

						// One entry is created per matching clip across all boards, so an address
						// used on two boards yields two entries with different ClipIds.
						foreach (Clip clip in Boards.SelectMany(b => b.Clips).Where(c => c.Address.Equals(clipStatus.Address)))
						{
							ClipStatusLog clipStatusLog = new ClipStatusLog
							{
								State = clipStatus.State,
								ClipId = clip.Id,
								Address = clip.Address,
								TimeStamp = clipStatus.TimeStamp
							};
							ClipStatusLogs.Add(clipStatusLog);
						}
					}
					catch (Exception ex)
					{
						Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
					}
					finally
					{
						Monitor.Exit(ClipStatusLogs);
					}
				}
				else
				{
					Logger.Log(LogLevels.Warn, "Couldn´t aquire lock on ClipStatusLogs in WriteClipStatus", LogDestination.File);
				}

			}
			finally
			{
				// This runs on every path, including the early returns above.
				RuntimeDataChanged = true;
			}
		}

		public virtual void WriteClipStatus(IEnumerable<ClipStatus> clipStatusList)
		{
			// Sort the ClipStatus elements by timestamp to make sure they are are processed in the order in which they were created.
			IOrderedEnumerable<ClipStatus> sortedClipStatusList = clipStatusList.OrderBy(c => c.TimeStamp);
			// OrderBy is stable, so items with equal timestamps keep their input order; for the
			// same address, the last one processed wins in ClipStatus.
			foreach (var clipStatus in sortedClipStatusList)
			{
				WriteClipStatus(clipStatus);
			}
		}

		public virtual void WriteClipsToTest(ExportTest exportTest)
		{
			try
			{
				if (exportTest == null)
				{
					Logger.Log(LogLevels.Error, $"Error writing ClipsToTest - exportTest is null", LogDestination.File);
					return;
				}
				exportTest = exportTest.ToLocalTimes();
				// The capacity uses the raw clip count, and the list may end up smaller after
				// grouping.
				List<ADAT_TestData> adat_TestData =
					new List<ADAT_TestData>(exportTest.ClipsToTest.Clips.Count);
                // Grouping keeps the first clip per address, as in WriteClipLog, but null KSK and
                // Workplace are passed through unchanged, and CreateTime is the test finish time
                // rather than the current time.
                var groups = exportTest.ClipsToTest.Clips.GroupBy(c => c.Address).Select(g => g.First());
                adat_TestData.AddRange(groups.Select(clip => new ADAT_TestData()
				{
					ID = exportTest.Information.Id,
					Workplace = exportTest.Information.Workplace,
					Board = exportTest.Information.BoardName,
					KSK = exportTest.Information.KSKName,
					SwitchKey_Number = clip.Address,
					SwitchKey_Status = clip.CurrentStatus,
					ForceTest = clip.ForceTest,
					LED = clip.LED,
					X_Axis = clip.X,
					Y_Axis = clip.Y,
					Configured = clip.Configured,
					Requested = clip.Requested,
					PreProcess_Pressed = clip.PreProcessPressed,
					PreProcess_PressTime = clip.PreProcessPressTime,
					PreProcess_Duration = clip.PreProcessDuration,
					PreProcess_Status = clip.PreProcessStatus.ToString(),
					ClipTest_Pressed = clip.CliptestPressed,
					ClipTest_PressTime = clip.CliptestPressTime,
					ClipTest_Duration = clip.CliptestDuration,
					ClipTest_Status = clip.CliptestStatus.ToString(),
					Status = clip.StateForTest.ToString(),
					CreateTime = exportTest?.Information.TestFinishTime,
					TestType = exportTest.Information.Type
				}));

				var adatTestDataFilePath = Path.Combine(BackendAdatTestDataFolderPath, "Adat_Testdata_" + (exportTest?.Information.TestFinishTime.ToString(DateTimeFormat)) + ".json");
				try
				{
					SaveListToJson(adat_TestData, adatTestDataFilePath);
				}
				catch (Exception ex)
				{
					Logger.Log(LogLevels.Error, "Could not create file " + adatTestDataFilePath, ex, LogDestination.File);
				}
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
			}
		}
		#endregion

		#region Disposal Methods

		/// <summary>
		/// Disposes the instance objects.
		/// </summary>
		/// <param name="disposing">A value indicating whether managed resources should be disposed.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls return here and do nothing.
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				// Runtime data and master data are saved before the write-cycle token is cancelled
				// and disposed.
				SaveRuntimeData();

				SaveMasterData();

				_writeCycleTaskTokenSource.Cancel(false);
				_writeCycleTaskTokenSource.Dispose();
				_writeCycleTaskTokenSource = null;

				_factory = null;
			}

			// The flag is set even when disposing is false, in which case no data is saved.
			_disposed = true;
		}

		/// <summary>
		/// Disposes the instance in its entirety.
		/// </summary>
		public virtual void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed because the full cleanup has already run.
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Nested Types

		/// <summary>
		/// Holds temporary test result information of a board.
		/// </summary>
		private class Temp
		{
			public string Board { get; set; }

			public TestType TestType { get; set; }

			public TestResult TestResult { get; set; }

			/// <summary>
			/// Nullable, so a board's temporary result may have no finish time.
			/// </summary>
			public DateTime? FinishTime { get; set; }
		}
		#endregion
	}
}
