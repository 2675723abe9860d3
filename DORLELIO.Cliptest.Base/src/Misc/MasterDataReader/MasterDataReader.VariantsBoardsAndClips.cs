using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader;

public static partial class MasterDataReader
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ImportedInformation GetVariants(IEnumerable<string> files,
		string[] separators,
		string commentToken,
		out List<Variant> variants,
		out List<OrderType> orderTypes)
	{
		RUNTIME_DATA_PER_THREAD_CONTEXT data = new()
		{
			separators = separators,
			commentToken = commentToken,
			localVariants = [],
			localOrderTypes = []
		};

		// Any() enumerates the sequence once here, and Parallel.ForEach enumerates it again, so a
		// lazy source is read twice.
		if (!files.Any())
		{
			// With no files the result carries only the empty-files message, and the out lists are
			// empty, not null.
			variants = [];
			orderTypes = [];
			return new ImportedInformation(Constants.Strings.FilesIEnumerableEmpty);
		}

		ImportedInformation totalImportedInformation;

		data.importedInfo = [];
		variants = [];
		orderTypes = [];
		//use Parallel.ForEach to loop over the files, and Read in the variants
		_ = Parallel.ForEach(files, data.ProcessMasterDataFileForVariants);

		//dedupe the variants since this can happen if the user has the same variant in multiple files
		var allVariants = data.localVariants.ToList();
		// Aggregate without a seed throws on an empty sequence, so at least one file must add an
		// entry. The first file's ImportedInformation serves as the accumulator and is changed in
		// place, so it ends up holding the totals.
		totalImportedInformation = data.importedInfo.Aggregate((total, next) =>
		{
			total.ReadLines += next.ReadLines;
			total.CommentLines += next.CommentLines;
			total.ConfigFileEstimatedMs += next.ConfigFileEstimatedMs;
			total.Imported += next.Imported;
			total.Messages.AddRange(next.Messages);
			return total;
		});

		// Keeps the first variant per Name. Since files run in parallel, which file's copy counts
		// as first is not fixed from run to run.
		var uniqueVariants = allVariants.GroupBy(x => x.Name).Select(x => x.First()).ToList();
		//actually we need to get the quantity of items that were removed from the collection and include that in the imported information total message
		var removed = allVariants.Count - uniqueVariants.Count;

		if (removed > 0)
		{
			allVariants.Clear();
			allVariants.AddRange(uniqueVariants);
			// Imported is set only when duplicates are dropped; otherwise it keeps the sum of the
			// per-file counts.
			totalImportedInformation.Imported = uniqueVariants.Count;
			totalImportedInformation.Messages.Add(
				$"Removed {removed} duplicate variants from the variants master data file(s).");
		}

		variants = allVariants;
		// The order types are copied from the shared collection, and their order depends on thread
		// timing.
		orderTypes = [.. data.localOrderTypes];
		return totalImportedInformation;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ImportedInformation GetBoardsAndClips(string path, IEnumerable<OrderType> orderTypesIn,
		out List<Board> boards,
		out List<ClipGroup> clipGroups, out List<OrderType> orderTypesOut) => GetBoardsAndClips(
		GetFiles(path,
			Constants.EXTENSIONS_OF_CLIP_AND_BOARD_MASTER_DATA), Constants.MasterDataSeparators,
		Constants.Strings.CommentToken, orderTypesIn, out boards, out clipGroups, out orderTypesOut);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ImportedInformation GetBoardsAndClips(IEnumerable<string> files, IEnumerable<OrderType> orderTypesIn,
		out List<Board> boards,
		out List<ClipGroup> clipGroups, out List<OrderType> orderTypesOut) => GetBoardsAndClips(files,
		Constants.MasterDataSeparators, Constants.Strings.CommentToken, orderTypesIn, out boards, out clipGroups,
		out orderTypesOut);

	/// <summary>Gets the clip attributes from a master data file</summary>
	/// <param name="files">The files that contain the attributes</param>
	/// <param name="orderTypesIn">
	/// IN: an initial set of order types to use - typically provided by
	/// Variants to ensure consistency
	/// </param>
	/// <param name="boards">OUT: the boards found in this file</param>
	/// <param name="clipGroups">OUT: the clipGroups found in this file</param>
	/// <param name="orderTypesOut">
	/// OUT: the orderTypes found in this file -
	/// include those that are input in the result
	/// </param>
	/// <param name="separators">the separators</param>
	/// <param name="commentToken">the token marking comments</param>
	/// <returns>
	/// An object describing the boards and clips imported, and lines
	/// read and comments ignored
	/// </returns>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ImportedInformation GetBoardsAndClips(IEnumerable<string> files, string[] separators,
		string commentToken,
		IEnumerable<OrderType> orderTypesIn, out List<Board> boards,
		out List<ClipGroup> clipGroups, out List<OrderType> orderTypesOut)
	{
		RUNTIME_DATA_PER_THREAD_CONTEXT data = new()
		{
			separators = separators,
			commentToken = commentToken,
			localBoards = [],
			localGroups = [],
			localOrderTypesOut = [],
			importedInfo = []
		};

		if (!files.Any())
		{
			boards = [];
			clipGroups = [];
			orderTypesOut = [];
			return new ImportedInformation(Constants.Strings.FilesIEnumerableEmpty);
		}

		// Order types passed in are copied to a list so the parallel workers all see the same
		// starting set.
		data.kskTypes = orderTypesIn.ToList();

		_ = Parallel.ForEach(files, data.CalculateBoardsClipsGroupsForFiles);

		// Same in-place sum as for variants; with no seed, at least one file must have added its
		// ImportedInformation, or this throws.
		ImportedInformation totalImportedInformation = data.importedInfo.Aggregate((total, next) =>
		{
			total.ReadLines += next.ReadLines;
			total.CommentLines += next.CommentLines;
			total.ConfigFileEstimatedMs += next.ConfigFileEstimatedMs;
			total.Imported += next.Imported;
			total.Messages.AddRange(next.Messages);
			return total;
		});

		// Each worker adds its own sublist; they are flattened here in the order the collection
		// yields them, not in file order.
		boards = data.localBoards.SelectMany(x => x).ToList();
		clipGroups = data.localGroups.SelectMany(x => x).ToList();
		orderTypesOut = data.localOrderTypesOut.SelectMany(x => x).ToList();

		return totalImportedInformation;
	}

	/// <summary>Gets the clips to test from a master data file</summary>
	/// <param name="path">The path to the file</param>
	/// <param name="variants">the variants to test with</param>
	/// <param name="boards">the boards to test on</param>
	/// <param name="clipsToTest">OUT: the clips to test found in this path + file</param>
	/// <returns>
	/// An object describing the clips imported, and lines
	/// read and comments ignored
	/// </returns>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ImportedInformation GetClipsToTest(string path, IEnumerable<Variant> variants,
		IEnumerable<Board> boards,
		out List<ClipToTest> clipsToTest) => GetClipsToTest(GetFiles(path,
		Constants.EXTENSIONS_FOR_MASTER_DATA), Constants.MasterDataSeparators, Constants.Strings.CommentToken,
		variants, boards, out clipsToTest);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ImportedInformation GetClipsToTest(IEnumerable<string> files, IEnumerable<Variant> variants,
		IEnumerable<Board> boards,
		out List<ClipToTest> clipsToTest) => GetClipsToTest(files, Constants.MasterDataSeparators,
		Constants.Strings.CommentToken,
		variants, boards, out clipsToTest);

	/// <summary>Gets the clip attributes from a master data file</summary>
	/// <param name="files">The enumerable of files that contains the attributes</param>
	/// <param name="separators">the separators</param>
	/// <param name="commentToken">the token for comments</param>
	/// <param name="variants">IN: the variants</param>
	/// <param name="boards">IN: the boards</param>
	/// <param name="clipsToTest">
	/// OUT: the ClipToTest objects that show variant
	/// transition points
	/// </param>
	/// <returns>
	/// An object describing the clips and lines imported, and lines
	/// read and comments ignored
	/// </returns>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ImportedInformation GetClipsToTest(IEnumerable<string> files, string[] separators,
		string commentToken,
		IEnumerable<Variant> variants, IEnumerable<Board> boards, out List<ClipToTest> clipsToTest)
	{
		RUNTIME_DATA_PER_THREAD_CONTEXT data = new()
			{ separators = separators, commentToken = commentToken, variants = variants, boards = boards };
		List<ClipToTest> clipsToTestFromFiles = [];

		if (!files.Any())
		{
			// Out parameters must be assigned before returning; this gives an empty list.
			clipsToTest = [.. clipsToTestFromFiles];
			return new ImportedInformation(Constants.Strings.FilesIEnumerableEmpty);
		}

		ImportedInformation? totalImportedInformation = null!;
		data.importedInfoByFile = [];
		data.tempResults = [];

		_ = Parallel.ForEach(files, data.ProcessMasterDataFileForClipsToTest);
		clipsToTestFromFiles.AddRange(data.tempResults.SelectMany(x => x));

		// Keys are the per-file ImportedInformation objects; the values hold the clips each file
		// produced, which the duplicate report below uses to trace them back to their file.
		totalImportedInformation = data.importedInfoByFile.Keys.Aggregate((total, next) =>
			{
				total.ReadLines += next.ReadLines;
				total.CommentLines += next.CommentLines;
				total.ConfigFileEstimatedMs += next.ConfigFileEstimatedMs;
				total.Imported += next.Imported;
				total.Messages.AddRange(next.Messages);
				return total;
			}
		);
		//de-dupe - since we are concerned about the first instance of a ClipToTest between two variants, pick the first 
		var groupedByBoardAndClipGUIDentifiers =
			clipsToTestFromFiles.GroupBy(x => new { BoardGUID = x.Board.GUID, ClipGUID = x.Clip.GUID });
		// First per board and clip GUID pair; e.g. 10 entries sharing 4 pairs leave 4, and 6
		// removed is reported.
		var actualClipsToTest = groupedByBoardAndClipGUIDentifiers.Select(x => x.First()).ToList();

		//actually we need to get the quantity of items that were removed from the collection and include that in the imported information total message
		var removed = clipsToTestFromFiles.Count - actualClipsToTest.Count;

		if (removed > 0)
		{
			// Building the report must not stop the import; any failure is only logged, and the
			// dedupe below still runs.
			try
			{
				var duplicates = groupedByBoardAndClipGUIDentifiers.Where(x => x.Count() > 1);
				foreach (var group in duplicates)
				{
					//This will ensure we loop over the files and find the message based on the ImportedInformation KVP where we stuffed the ClipsToTest
					var importInfoKVPs = data.importedInfoByFile.Where(x => x.Value.Contains(group.First()));
					var importInfoKVP = importInfoKVPs.FirstOrDefault();
					// The clip is looked up again from the file's own list, so its LED and variant
					// name come from that file's entry.
					var ctt = importInfoKVP.Value.FirstOrDefault(x => x.Board.GUID == group.Key.BoardGUID &&
					                                                  x.Clip.GUID == group.Key.ClipGUID)!;

					totalImportedInformation!.Messages.Add(
						$"LED:{ctt.Clip.LED} ({ctt.Variant?.Name}) duplicated in the following file(s):{System.Environment.NewLine}{string.Join(System.Environment.NewLine, importInfoKVPs.Select(x => Path.GetFileName(x.Key.Path)))}");
				}
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Warn, ex, LogDestination.Backend);
			}

			// Replaces the list contents with the unique entries, and Imported then counts only
			// what is kept, not the sum of the file counts.
			clipsToTestFromFiles.Clear();
			clipsToTestFromFiles.AddRange(actualClipsToTest);
			totalImportedInformation!.Imported = actualClipsToTest.Count;
		}

		clipsToTest = clipsToTestFromFiles;
		return totalImportedInformation;
	}
}
