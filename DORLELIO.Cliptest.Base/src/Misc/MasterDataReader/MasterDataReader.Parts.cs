using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader;

// Pieces of the master data reader that its parts call and no version holds.
public static partial class MasterDataReader
{
    /// <summary>
    /// Fields of a master data line without its trailing comment, split at ';' (or ',' when the line has no ';').
    /// </summary>
    private static string[] ExtractSegments(string line)
    {
        var content = line.Split(Constants.MasterDataCommentToken)[0];
        return content.Split(content.Contains(';') ? ';' : ',').Select(s => s.Trim()).ToArray();
    }

    /// <summary>
    /// State of one parallel read of several master data files: the inputs and what each file gave.
    /// </summary>
    private class RUNTIME_DATA_PER_THREAD_CONTEXT
    {
        public string[] separators;
        public string commentToken;
        public IEnumerable<Variant> variants;
        public IEnumerable<Board> boards;
        public List<OrderType> kskTypes;
        public ConcurrentBag<Variant> localVariants;
        public ConcurrentBag<OrderType> localOrderTypes;
        public ConcurrentBag<List<Board>> localBoards;
        public ConcurrentBag<List<ClipGroup>> localGroups;
        public ConcurrentBag<List<OrderType>> localOrderTypesOut;
        public ConcurrentBag<ImportedInformation> importedInfo;
        public ConcurrentDictionary<ImportedInformation, List<ClipToTest>> importedInfoByFile;
        public ConcurrentBag<List<ClipToTest>> tempResults;

        public void ProcessMasterDataFileForVariants(string file)
        {
            importedInfo.Add(ReadVariantsAndOrderTypes(file, separators, commentToken, out var fileVariants, out var fileOrderTypes));
            foreach (var variant in fileVariants)
            {
                localVariants.Add(variant);
            }
            lock (localOrderTypes)
            {
                foreach (var orderType in fileOrderTypes.Where(o => !localOrderTypes.Any(l => l.Name == o.Name)))
                {
                    localOrderTypes.Add(orderType);
                }
            }
        }

        public void CalculateBoardsClipsGroupsForFiles(string file)
        {
            importedInfo.Add(ReadBoardAndClips(file, separators, commentToken, kskTypes, out var fileBoards, out var fileGroups, out var fileOrderTypes));
            localBoards.Add(fileBoards);
            localGroups.Add(fileGroups);
            localOrderTypesOut.Add(fileOrderTypes);
        }

        public void ProcessMasterDataFileForClipsToTest(string file)
        {
            var info = ReadClipsToTest(file, separators, commentToken, variants, boards, out var fileClipsToTest);
            importedInfoByFile[info] = fileClipsToTest;
            tempResults.Add(fileClipsToTest);
        }
    }
}

/// <summary>
/// Checks of the fields of master data lines.
/// </summary>
public static class Tools
{
    /// <summary>
    /// "VariantName; Board; LED; Comment; Workplaces(optional)"
    /// </summary>
    public static bool IsValidClipDefinition(string[] segments) =>
        segments.Length >= 3 && segments[0].Length > 0 && segments[1].Length > 0 && int.TryParse(segments[2], out _);

    /// <summary>
    /// "Board; KSKType(optional); LED; X; Y"
    /// </summary>
    public static bool IsValidCoodinateDefinition(string[] segments) =>
        segments.Length >= 5 && segments[0].Length > 0 && int.TryParse(segments[2], out _) && segments[3].Length > 0 && segments[4].Length > 0;

    /// <summary>
    /// "Modulename; LED"
    /// </summary>
    public static bool IsValidModuleDefinition(string[] segments) =>
        segments.Length >= 2 && segments[0].Length > 0 && int.TryParse(segments[1], out _);
}

public static class CsvHelper
{
    /// <summary>
    /// The two words of a field holding "board forceTest" in one column; any other field gives one part.
    /// </summary>
    public static string[] GetMaterialClip(string field) => Regex.Matches(field, @"\S+").Select(m => m.Value).ToArray();
}

public partial class ImportedInformation
{
    public int ReadLines { get; set; }

    public int CommentLines { get; set; }

    public long ConfigFileEstimatedMs { get; set; }

    public void IncrementCount(int count)
    {
        this.Count = this.Count + count;
    }
}

public partial class ImportClipToTest
{
    /// <summary>
    /// Coordinates "X;Y" of the clip, from a coordinates line.
    /// </summary>
    public string Coordinates { get; set; }

    /// <summary>
    /// From a clip list line "VariantName; Board; LED; Comment; Workplaces(optional)".
    /// </summary>
    public ImportClipToTest(string[] segments)
        : this(int.Parse(segments[2]), segments[0], segments[1], segments.Length > 3 ? segments[3] : string.Empty, segments.Skip(4).ToList())
    {
    }

    /// <summary>
    /// From a coordinates line "Board; KSKType(optional); LED; X; Y".
    /// </summary>
    public static ImportClipToTest FromCoordinates(string[] segments) =>
        new(int.Parse(segments[2]), null, segments[0], string.Empty, null) { Coordinates = $"{segments[3]};{segments[4]}" };
}
