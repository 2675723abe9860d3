/*
 * Checks master data for missing names and duplicates, and writes a finished test's clips into two
 * SQL tables through Entity Framework Core. ValidateMasterData checks boards, their clips, clips
 * to test, KSK types and variants in that order, and stops at the first failure. WriteClipLog and
 * WriteClipsToTest each convert the test to local times, keep one clip per address, map each clip
 * to a row, and save the rows through a new CliptestContext built from _options. All three methods
 * catch exceptions and log them rather than throwing, and log their duration at debug level in a
 * finally block.
 */
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using System.ComponentModel.Composition;
using System.Diagnostics;

namespace DORLELIO.Cliptest.Service.Backend.Sql;
using ClipLog = DORLELIO.Cliptest.Service.Backend.Sql.Model.ClipLog;

/// <summary>
/// Backend implementation for writing test results to SQL server
/// </summary>
public partial class SqlBackend : IBackend , IDisposable
{
	/// <summary>
	/// Validates the integrity of MasterData
	/// </summary>
	/// <param name="masterData">
	/// The MasterData object to validate
	/// </param>
	/// <returns>
	/// True if validation successful, False otherwise
	/// </returns>
	private bool ValidateMasterData(MasterData masterData)
	{
		// The duration is logged in finally, so it is reported on every exit, including the early
		// returns and the catch path.
		var stopwatch = new Stopwatch();
		stopwatch.Start();
		try
		{
			// Check for invalid boards
			if (masterData.Boards.Any(b => b.Title == null))
			{
				// A null title is reported as invalid here, before the duplicate check groups
				// boards by title.
				Logger.Log(LogLevels.Error ,"One or more Boards are invalid.", LogDestination.LOG_AND_UI);
				return false;
			}

			// Check multiplicity of boards
			if (masterData.Boards.Count != masterData.Boards.GroupBy(b => b.Title).Select(g => g.First()).Count())
			{
				// Taking the first of each title group counts the distinct titles, so titles A, B,
				// A give 3 boards against 2 groups and validation fails.
				Logger.Log(LogLevels.Error ,"Boards are not unique.", LogDestination.LOG_AND_UI);
				return false;
			}


			// Clip rules apply within one board only, so the same clip address on two different
			// boards passes.
			foreach (var board in masterData.Boards)
			{
				// Check for invalid clips
				if (board.Clips.Any(c => c.Address == null))
				{
					Logger.Log(LogLevels.Error ,"One or more Clips are invalid.", LogDestination.LOG_AND_UI);
					return false;
				}

				// Check multiplicity of clips
				if (board.Clips.Count != board.Clips.GroupBy(c => new { c.Address, c.LED, c.KSKType }).Select(g => g.First()).Count())
				{
					// Clips count as duplicates only when Address, LED and KSKType all match, so
					// address 5 with LED 1 and address 5 with LED 2 pass this check.
					Logger.Log(LogLevels.Error ,"Clips are not unique.", LogDestination.LOG_AND_UI);
					return false;
				}

				// With this setting on, a clip address may appear only once per board, whatever
				// its LED or KSKType. The is-true pattern treats any value other than true as off.
				if (_settings.EnforceUniqueClipIds is true)
				{
					// Check if two clips per board have same address
					if (board.Clips.GroupBy(c => new { c.Address }).Select(g => g.First()).Count() != board.Clips.Count)
					{
						var message = "Multiple clips have same address. Check backend option for unique clip addresses.";
						Logger.Log(LogLevels.Error, message, LogDestination.LOG_AND_UI);
						return false;
					}
				}
			}

			// Check multiplicity of ClipsToTest
			if (masterData.ClipsToTest.Count != masterData.ClipsToTest.GroupBy(ctt => new { ctt.ClipId, ctt.VariantId }).Select(g => g.First()).Count())
			{
				// A clip to test is a duplicate only when both its ClipId and its VariantId repeat
				// another entry.
				Logger.Log(LogLevels.Error ,"ClipsToTest are not unique.", LogDestination.LOG_AND_UI);
				return false;
			}

			// Check for invalid KSKs
			if (masterData.KSKTypes.Any(ksk => ksk.Name == null))
			{
				Logger.Log(LogLevels.Error ,"One or more KSKTypes are invalid.", LogDestination.LOG_AND_UI);
				return false;
			}
			 
			// Check multiplicity of KSKs
			if (masterData.KSKTypes.Count != masterData.KSKTypes.GroupBy(ksk => ksk.Name).Select(g => g.First()).Count())
			{
				Logger.Log(LogLevels.Error ,"KSKTypes are not unique.", LogDestination.LOG_AND_UI);
				return false;
			}

			// Check for invalid variants
			if (masterData.Variants.Any(va => va.Name == null || va.KSKType == null))
			{
				// A variant needs both a name and a KSK type, but uniqueness below is checked by
				// name alone.
				Logger.Log(LogLevels.Error ,"One or more Variants are invalid.", LogDestination.LOG_AND_UI);
				return false;
			}

			// Check multiplicity of variants
			if (masterData.Variants.Count != masterData.Variants.GroupBy(va => va.Name).Select(g => g.First()).Count())
			{
				Logger.Log(LogLevels.Error ,"Variants are not unique.", LogDestination.LOG_AND_UI);
				return false;
			}

			return true;
		}
		catch (Exception ex)
		{
			// Any exception thrown during the checks gives false, the same result as a failed
			// rule.
			Logger.Log(LogLevels.Error , ex, LogDestination.LOG_AND_UI);
			return false;
		}
		finally
		{
			stopwatch.Stop();
			Logger.Log(LogLevels.Debug, $"{nameof(ValidateMasterData)} - Duration: {stopwatch.Elapsed}", LogDestination.LOG_AND_UI);
		}
	}

	/// <inheritdoc/>
	public void WriteClipLog(ExportTest exportTest)
	{
		var stopwatch = new Stopwatch();
		stopwatch.Start();
		try
		{
			// This check runs inside try, so the finally block still logs the duration.
			if (exportTest is null)
			{
				Logger.Log(LogLevels.Error ,"Error writing cliplog - test is null", LogDestination.LOG_AND_UI);
				return;
			}

			// Start and finish times below are read from the result of ToLocalTimes, while each
			// row's CreateTime is DateTime.UtcNow.
			exportTest = exportTest.ToLocalTimes();

			// A new context is created for each call and is disposed when the method returns.
			using var context = new CliptestContext(_options);
			var logEntries = new List<ClipLog>();

			// The first clip for each address wins, so two clips at address 5 give one row.
			// Math.Round uses banker's rounding by default, so a test of 12.6 s is stored as 13,
			// and one of 12.5 s as 12.
			logEntries.AddRange(exportTest.ClipsToTest.Clips.GroupBy(c => c.Address).Select(g => g.First()).Select(clip => new ClipLog
			{
				Id = exportTest.Information.Id,
				Board = exportTest.Information.BoardName,
				CreateTime = DateTime.UtcNow,
				Ksk = exportTest.Information.KSKName ?? string.Empty,
				Ksktype = exportTest.Information.VariantName ?? string.Empty,
				TestDuration = (int)Math.Round((exportTest.Information.TestFinishTime - exportTest.Information.TestStartTime).TotalSeconds, 0),
				Workplace = exportTest.Information.Workplace ?? string.Empty,
				Led = clip.LED,
				ProcessStatus = exportTest.Information.Status.ToString(),
				SwitchKeyNumber = clip.Address,
				TriggerCount = clip.CliptestTriggerCount,
				XAxis = clip.X,
				YAxis = clip.Y
			}));

			context.ClipLogs.AddRange(logEntries);
			context.SaveChanges();
		}
		catch (Exception ex)
		{
			// Database errors are logged and not rethrown, so the caller cannot tell that the
			// write failed.
			Logger.Log(LogLevels.Error , ex.Message, ex, LogDestination.LOG_AND_UI);
		}
		finally
		{
			stopwatch.Stop();
			Logger.Log(LogLevels.Debug, $"{nameof(WriteClipLog)} - Duration: {stopwatch.Elapsed}", LogDestination.LOG_AND_UI);
		}
	}

	/// <inheritdoc/>
	public void WriteClipsToTest(ExportTest exportTest)
	{
		var stopwatch = new Stopwatch();
		stopwatch.Start();

		try
		{
			if (exportTest is null)
			{
				Logger.Log(LogLevels.Error ,"Error writing ClipsToTest - exportTest is null", LogDestination.LOG_AND_UI);
				return;
			}

			exportTest = exportTest.ToLocalTimes();

			using var context = new CliptestContext(_options);
			// The capacity is the full clip count, which is an upper bound, since grouping by
			// address can only reduce the number of rows.
			var adatTestData = new List<AdatTestDatum>(exportTest.ClipsToTest.Clips.Count);
			// Clips are deduplicated by address as in WriteClipLog, but here CreateTime is the
			// converted finish time. Null workplace or KSK names are passed through unchanged
			// instead of being replaced with empty strings.
			adatTestData.AddRange(exportTest.ClipsToTest.Clips.GroupBy(c => c.Address).Select(g => g.First()).Select(clip => new AdatTestDatum
			{
				Id = exportTest.Information.Id,
				Workplace = exportTest.Information.Workplace,
				Board = exportTest.Information.BoardName,
				Ksk = exportTest.Information.KSKName,
				SwitchKeyNumber = clip.Address,
				SwitchKeyStatus = clip.CurrentStatus,
				ForceTest = clip.ForceTest,
				Led = clip.LED,
				XAxis = clip.X,
				YAxis = clip.Y,
				Configured = clip.Configured,
				Requested = clip.Requested,
				PreProcessPressed = clip.PreProcessPressed,
				PreProcessPressTime = clip.PreProcessPressTime,
				PreProcessDuration = clip.PreProcessDuration,
				PreProcessStatus = clip.PreProcessStatus.ToString(),
				ClipTestPressed = clip.CliptestPressed,
				ClipTestPressTime = clip.CliptestPressTime,
				ClipTestDuration = clip.CliptestDuration,
				ClipTestStatus = clip.CliptestStatus.ToString(),
				Status = clip.StateForTest.ToString(),
				CreateTime = exportTest.Information.TestFinishTime
			}));

			context.AdatTestData.AddRange(adatTestData);
			// All the rows are sent in one SaveChanges call.
			context.SaveChanges();
		}
		catch (Exception ex)
		{
			Logger.Log(LogLevels.Error , ex.Message, ex, LogDestination.LOG_AND_UI);
		}
		finally
		{
			stopwatch.Stop();
			Logger.Log(LogLevels.Debug, $"{nameof(WriteClipsToTest)} - Duration: {stopwatch.Elapsed}", LogDestination.LOG_AND_UI);
		}
	}
}
