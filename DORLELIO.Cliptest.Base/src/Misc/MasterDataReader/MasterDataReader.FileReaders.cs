/*
 * Reads master data files from disk and turns their lines into clip test entries, clip coordinates
 * and modules, checked against the boards, clips and variants passed in by the caller. Each reader
 * skips blank lines and lines starting with the comment token, splits the rest with
 * ExtractSegments and keeps only lines that pass the matching Tools validation. Results are
 * reported through an ImportedInformation object and the Backend log. GetFiles picks files by
 * comparing their first line with an expected header, and its list feeds the path-based entry
 * points such as GetVariants. Lines are parsed in parallel, so parsed items do not follow line
 * order.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader
{
    public static partial class MasterDataReader
    {
        /// <summary>
        /// Parses clip test lines from one file and resolves each one to a real clip: the variant
        /// is matched by VariantName, the board by IPAddress and the clip on that board by Led. A
        /// line that fails any lookup is left out of result and reported. result is never null,
        /// even when the file is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation ReadClipsToTest(string path, string[] separators, string commentToken, IEnumerable<Variant> variants, IEnumerable<Board> boards, out List<ClipToTest> result)
        {
            var infos = new ConcurrentBag<ImportedInformation>();
            var importInformation = new ImportedInformation($"File {path} imported", path);

            // A missing file returns an empty result after a warning log, without changing the
            // count.
            if (!File.Exists(path))
            {
                Logger.Log(LogLevels.Warn, $"Clipfile not found: {path}", LogDestination.Backend);
                result = new List<ClipToTest>();
                return importInformation;
            }
            var findings = File.ReadAllLines(path);

            result = new List<ClipToTest>();
            // All() is also true for a file with no lines, so an empty file takes this branch too.
            if (findings.All(x => x.Trim().StartsWith(commentToken) || string.IsNullOrWhiteSpace(x)))
            {
                var message = $"No clips imported for file: {path}, only comments or empty lines found.";
                importInformation.IncrementCount(message);
                Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
            }
            else
            {
                var localResult = new ConcurrentBag<ImportClipToTest>();
                // Each line is handled on its own, so the bag gets one entry per valid non-comment
                // line in no fixed order. The lookups below run on one thread after the whole loop
                // has finished.
                Parallel.ForEach(findings, (finding, state, index) =>
                {
                    var segments = ExtractSegments(finding);

                    // A line whose trimmed text starts with the comment token is skipped even if
                    // its segments look valid.
                    if (!Tools.IsValidClipDefinition(segments) || finding.Trim().StartsWith(commentToken))
                        return;

                    var clipDefinition = new ImportClipToTest(segments);
                    switch (finding.Contains(commentToken))
                    {
                        case true:
                            // The text after the first occurrence of the token becomes the
                            // comment. For example, with a token of "#", the line "a;b # spare"
                            // gives the comment "spare".
                            clipDefinition.Comment = finding[(finding.IndexOf(commentToken) + commentToken.Length)..].Trim();
                            break;
                        default:
                            clipDefinition.Comment = string.Empty;
                            break;
                    }

                    localResult.Add(clipDefinition);
                });

                importInformation = infos.Aggregate(importInformation, (first, second) =>
                {
                    first.IncrementCount(second.Count);
                    first.Messages.AddRange(second.Messages);
                    return first;
                });

                // Lookups run in the order variant, board, clip, and the first miss ends that
                // line. A line missing both its variant and its board therefore yields only the
                // variant message.
                foreach (var clipToTest in localResult)
                {
                    var variant = variants.FirstOrDefault(x => x.VariantName == clipToTest.VariantName);
                    if (variant == null)
                    {
                        var message = $"{path} => Variant {clipToTest.VariantName} not found, line ignored.";
                        importInformation.IncrementCount(message);
                        Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                        continue;
                    }

                    // Boards are matched by equality of IPAddress with the line's Board value.
                    var board = boards.FirstOrDefault(x => x.IPAddress == clipToTest.Board);
                    if (board == null)
                    {
                        var message = $"{path} => Board {clipToTest.Board} not found, line ignored.";
                        importInformation.IncrementCount(message);
                        Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                        continue;
                    }

                    var clip = board.Clips.FirstOrDefault(x => x.Led == clipToTest.ClipLed);
                    if (clip == null)
                    {
                        var message = $"{path} => Clip with led {clipToTest.ClipLed} not found, line ignored.";
                        importInformation.IncrementCount(message);
                        Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                        continue;
                    }
                    // The resolved board is set on the new entry after construction, alongside the
                    // clip, variant, comment and workplaces.
                    result.Add(new ClipToTest(clip, variant, clipToTest.Comment, clipToTest.Workplaces) { Board = board });
                }
            }
            return importInformation;
        }

        /// <summary>
        /// Writes coordinates straight onto matching clips of the passed boards instead of building
        /// a list, so the caller sees the effect through the boards. Lines whose board or LED has
        /// no match are dropped without any message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation ReadCoordinates(string path, string[] separators, string commentToken, IEnumerable<Board> boards)
        {
            var infos = new ConcurrentBag<ImportedInformation>();
            var importInformation = new ImportedInformation($"File {path} imported");
            if (!File.Exists(path))
            {
                Logger.Log(LogLevels.Warn, $"Clipfile not found: {path}", LogDestination.Backend);
                return importInformation;
            }

            var findings = File.ReadAllLines(path);
            // As in the clip reader, a file with no lines also counts as comments-only here and
            // returns early.
            if (findings.All(x => x.Trim().StartsWith(commentToken) || string.IsNullOrWhiteSpace(x)))
            {
                var message = $"No coordinates imported for file: {path}, only comments or empty lines found.";
                importInformation.IncrementCount(message);
                Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                return importInformation;
            }

            // Several threads may set coordinates at the same time. If two lines name the same
            // board and LED, which value remains depends on thread timing.
            Parallel.ForEach(findings,
            (finding, state, index) =>
            {
                var segments = ExtractSegments(finding);
                if (!Tools.IsValidCoodinateDefinition(segments) || finding.Trim().StartsWith(commentToken))
                    return;

                var clipDefinition = ImportClipToTest.FromCoordinates(segments);

                var board = boards.FirstOrDefault(x => x.IPAddress == clipDefinition.Board);
                if (board == null)
                    return;
                var clip = board.Clips.FirstOrDefault(x => x.Led == clipDefinition.ClipLed);
                if (clip == null)
                    return;
                clip.Coordinates = clipDefinition.Coordinates;
            });

            importInformation = infos.Aggregate(importInformation, (first, second) =>
            {
                first.IncrementCount(second.Count);
                first.Messages.AddRange(second.Messages);
                return first;
            });
            return importInformation;
        }

        /// <summary>
        /// Parses module lines from one file after checking that the file starts with either a
        /// module line or a single header followed by one. modules is never null on return. It
        /// stays empty for a missing file, a file of only comments or blank lines, or a failed
        /// header check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation ReadModules(string path, string[] separators, string commentToken, out List<Module> modules)
        {
            var importedInfos = new ConcurrentBag<ImportedInformation>();
            var importInformation = new ImportedInformation("Importing file modules");

            if (!File.Exists(path))
            {
                Logger.Log(LogLevels.Warn, $"Clipfile not found: {path}", LogDestination.Backend);
                modules = new List<Module>();
                return importInformation;
            }

            var findings = File.ReadAllLines(path);
            int currentLine = 0;
            modules = new List<Module>();
            // Skips leading blank and comment lines, leaving currentLine at the first content
            // line, or at Length when there is none.
            while (findings.Length > currentLine)
            {
                if (!(findings[currentLine].Trim().StartsWith(commentToken) || string.IsNullOrWhiteSpace(findings[currentLine])))
                    break;
                currentLine++;
            }
            if (findings.Length > currentLine)
            {
                var segments = ExtractSegments(findings[currentLine]);
                // A first content line that is not a valid module definition is taken as a header
                // and stepped over, and then the next content line must be valid. For example,
                // comment, header, data passes, while header, header, data stops with "No header".
                if (!Tools.IsValidModuleDefinition(segments))
                {
                    currentLine++;
                    while (findings.Length > currentLine)
                    {
                        if (!(findings[currentLine].Trim().StartsWith(commentToken) || string.IsNullOrWhiteSpace(findings[currentLine])))
                            break;
                        currentLine++;
                    }
                    // If nothing follows the header, no check fails and the parse below simply
                    // finds no valid lines.
                    if (findings.Length > currentLine)
                    {
                        segments = ExtractSegments(findings[currentLine]);
                        if (!Tools.IsValidModuleDefinition(segments))
                        {
                            var message = $"No header in file {path}";
                            importInformation.IncrementCount(message);
                            Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                            return importInformation;
                        }

                        currentLine++;
                    }
                }

                var localResult = new ConcurrentBag<Module>();
                // Parsing covers every line of the file, not only those after currentLine. The
                // header and comments drop out through the same validity and comment checks.
                Parallel.ForEach(findings, (finding) =>
                {
                    var segments = ExtractSegments(finding);

                    if (!Tools.IsValidModuleDefinition(segments) || finding.Trim().StartsWith(commentToken))
                        return;

                    var module = new Module(segments);
                    switch (finding.Contains(commentToken))
                    {
                        case true:
                            module.Comment = finding[(finding.IndexOf(commentToken) + commentToken.Length)..].Trim();
                            break;
                        default:
                            module.Comment = string.Empty;
                            break;
                    }

                    localResult.Add(module);
                });

                // The list takes the bag's order, which need not match line order. A caller that
                // keeps the first of equal modules may therefore keep any of those from the same
                // file.
                modules = localResult.ToList();

                importInformation = importedInfos.Aggregate(importInformation, (first, second) =>
                {
                    first.IncrementCount(second.Count);
                    first.Messages.AddRange(second.Messages);
                    return first;
                });
            }
            return importInformation;
        }

        /// <summary>
        /// Collects every .csv file under masterdataPath, at any depth, whose first line is a
        /// comment-prefixed header holding all expected column names. fileHeader is read as a
        /// ';'-separated list. Any exception, such as a missing directory or an unreadable file, is
        /// logged and yields an empty list, which discards files already matched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> GetFiles(string masterdataPath, string fileHeader)
        {
            try
            {
                var result = new List<string>();
                var files = Directory.GetFiles(masterdataPath, "*.csv", SearchOption.AllDirectories).ToList();
                // The comment token is joined to the first expected name, so the file's first
                // column must carry it as well. "MODE;" is removed on both sides before comparing,
                // and names are upper-cased, so the match ignores case.
                var heads = $"{Constants.MasterDataCommentToken}{fileHeader}".Replace("MODE;", string.Empty).Split(';').ToList().ConvertAll(x => x.ToUpper());
                foreach (var file in files)
                {
                    using (StreamReader sr = File.OpenText(file))
                    {
                        string? s = sr.ReadLine()?.Replace("MODE;", string.Empty);
                        if (string.IsNullOrEmpty(s))
                            continue;
                        if (!s.StartsWith(Constants.MasterDataCommentToken))
                            continue;
                        // A header line with no semicolon is split on commas instead, so either
                        // separator works for the header.
                        var headerSplits = s.Contains(";") ? s.Split(';').ToList().ConvertAll(x => x.ToUpper()) : s.Split(',').ToList().ConvertAll(x => x.ToUpper());
                        // The file is kept when every expected name appears among its header
                        // names; extra columns and column order do not matter. For example,
                        // expected names A and B match a header of B, C, A but not one of A, C.
                        if (!heads.Except(headerSplits).Any())
                            result.Add(file);
                    }
                }
                Logger.Log(LogLevels.Trace, $"Found {result.Count} files in masterdata path ({masterdataPath}) with the header {fileHeader}", LogDestination.Backend);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Warn, $"Error when reading masterdata files from path {masterdataPath} with file header {fileHeader}", ex, LogDestination.Backend);
                return new List<string>();
            }
        }

        /// <summary>
        /// Finds variant files under path by the variant header and passes them on with the default
        /// separators and comment token.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetVariants(string path, out List<Variant> variants, out List<OrderType> orderTypes)
        {
            return GetVariants(GetFiles(path, Constants.VariantFileHeader), DORLELIO.Cliptest.Base.DataTypes.Constants.MasterDataSeparators, Constants.MasterDataCommentToken, out variants, out orderTypes);
        }

        /// <summary>
        /// Same as above for a file list the caller has already chosen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation GetVariants(IEnumerable<string> files, out List<Variant> variants, out List<OrderType> orderTypes)
        {
            return GetVariants(files, DORLELIO.Cliptest.Base.DataTypes.Constants.MasterDataSeparators, Constants.MasterDataCommentToken, out variants, out orderTypes);
        }
    }
}
