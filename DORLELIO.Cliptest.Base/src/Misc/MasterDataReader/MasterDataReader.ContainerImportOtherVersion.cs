/*
 * Reads line-based master-data text files and merges their entries into a MasterDataContainer, or
 * checks board titles against a given board list. Each import method first parses the file in
 * parallel: it skips lines starting with "#", splits the rest into fields and collects valid
 * entries in a local ConcurrentBag, while per-line ImportedInformation records keep counts and
 * messages. For clips and clips to test, a second, sequential pass checks the collected entries
 * against the container's boards, clip groups, order types, clips and variants, and adds accepted
 * ones through container.DoOperation. Clips must be imported before clips to test, because each
 * clip-to-test entry is rejected unless a clip with its name already exists in container.Clips.
 */
using System.Collections.Concurrent;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader;

public static class MasterDataReader
{
    /// <summary>
    /// Expects the columns LED, name and board title, then optionally a graphic-media flag, order
    /// type name, description, group name, a further name field and a reference flag, in that
    /// order. Fields beyond the ninth are ignored.
    /// </summary>
    public static ConcurrentBag<ImportedInformation> ImportClips(string path, MasterDataContainer container)
    {
        // Shared by the parallel line workers, so it must be a concurrent collection; it is also
        // the value returned to the caller.
        var importedInfos = new ConcurrentBag<ImportedInformation>();

        if (File.Exists(path) is false)
        {
            // A missing file yields a bag holding this single record, and no parsing takes place.
            var fileInfo = new ImportedInformation("File for ClipImport not found!", path);
            importedInfos.Add(fileInfo);
            return importedInfos;
        }

        var commentToken = "#";
        var separators = new string[] { ImportSeparators.ClipSeparator };
        var localResult = new ConcurrentBag<Clip>();

        Parallel.ForEach(File.ReadLines(path), (line, state, index) =>
        {
            var importedInfo = new ImportedInformation("Import Clips: Beginning..");

            // Only a "#" in the very first character marks a comment; a line with leading spaces
            // before "#" is treated as data.
            if (line.StartsWith(commentToken))
            {
                return;
            }

            // Every non-comment line adds its own record before validation, so the bag holds one
            // record per data line, whether that line succeeds or fails.
            importedInfos.Add(importedInfo);
            // StringSplitOptions.None keeps empty fields, so two adjacent separators leave an
            // empty entry in place rather than shifting later columns left; the empty checks below
            // rely on this.
            var tuple = line.Split(separators, StringSplitOptions.None);

            try
            {
                if (tuple.Length < 3)
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Insufficient information";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                var ledStr = tuple[0];
                var name = tuple[1];
                var boardTitle = tuple[2];
                // Optional columns that are absent become null. This gives the same result as an
                // empty column for the flags, but leaves null rather than an empty string for the
                // text fields.
                var graphicMedia = tuple.Length >= 4 ? tuple[3] : null;
                var kskTypeName = tuple.Length >= 5 ? tuple[4] : null;
                var description = tuple.Length >= 6 ? tuple[5] : null;
                var groupName = tuple.Length >= 7 ? tuple[6] : null;
                var clipName = tuple.Length >= 8 ? tuple[7] : null;
                var isRefClip = tuple.Length >= 9 ? tuple[8] : null;

                if (string.IsNullOrEmpty(ledStr))
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Clip led is empty";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                if (string.IsNullOrEmpty(name))
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Clip name is empty";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                if (string.IsNullOrEmpty(boardTitle))
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Board title is empty";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                // The parse results are ignored. A non-numeric LED such as "abc" becomes 0, and a
                // missing flag or one not spelled "true"/"false" (case-insensitive) becomes false.
                int.TryParse(ledStr, out var led);
                bool.TryParse(graphicMedia, out var isGraphicMedia);
                bool.TryParse(isRefClip, out var isRef);

                var clip = new Clip(name, led, isGraphicMedia)
                {
                    Board = boardTitle,
                    Description = description,
                    ClipGroupName = groupName,
                    Name = name,
                    KSKTypeName = kskTypeName,
                    IsReferenceClip = isRef,
                };

                localResult.Add(clip);
                importedInfo.IncrementImported();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Backend);
            }
        });

        // The bag can only be empty here when the file has no lines or only comment lines, because
        // each data line adds a record before validation.
        if (importedInfos.Any() is false)
        {
            if (localResult.IsEmpty)
            {
                var message = $"No clip was imported! | file path: [{path}]";
                importedInfos.IncrementCount(message);
                Logger.Log(LogLevels.Warn, message);
                return importedInfos;
            }
        }

        // Reached when data lines existed but none of them produced a clip.
        if (localResult.IsEmpty)
        {
            var message = $"Cannot import clips! | file path: [{path}]";
            importedInfos.IncrementCount(message);
            Logger.Log(LogLevels.Warn, message);
            return importedInfos;
        }

        // Runs sequentially, so container changes made through DoOperation happen one clip at a
        // time, in the order the bag enumerates them.
        foreach (var clip in localResult)
        {
            var exceptionMask = $"Cannot add Clip to datacontainer! | Clip: {clip.Name}";

            try
            {
                if (string.IsNullOrEmpty(clip.Board))
                {
                    var message = $"Clip {clip.Name} has no corresponding board assigned!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message);
                    continue;
                }

                // Board titles are matched exactly and case-sensitively here, unlike the
                // case-insensitive matches used for groups, order types and clips.
                var board = container.Boards.Find(b => b.Title == clip.Board);
                if (board is null)
                {
                    var message = $"Clip {clip.Name} has a assigned board which cannot be found in datacontext!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message);
                    continue;
                }

                clip.Board = board.Title;

                // Group names match regardless of case and the clip takes the stored spelling; for
                // example, "frontgroup" becomes "FrontGroup". A missing group is created and then
                // looked up again, and exceptionMask is recorded, but the clip is still imported.
                if (string.IsNullOrEmpty(clip.ClipGroupName) is false)
                {
                    var clpGrp = container.ClipGroups.Find(clpGrp => clpGrp.Name.Equals(clip.ClipGroupName, StringComparison.InvariantCultureIgnoreCase));
                    if (clpGrp is null)
                    {
                        container.DoOperation(c => c.ClipGroups.Add(new ClipGroup(clip.ClipGroupName)));
                        Logger.Log(LogLevels.Info, $"The Cliptypegroup '{clip.ClipGroupName}' doesn't exist. Adding new Cliptypegroup");
                        clpGrp = container.ClipGroups.First(clpGrp => clpGrp.Name.Equals(clip.ClipGroupName, StringComparison.InvariantCultureIgnoreCase));
                        importedInfos.IncrementCount(exceptionMask);
                        Logger.Log(LogLevels.Warn, exceptionMask);
                        clpGrp = container.ClipGroups.First(clpGrp => clpGrp.Name.Equals(clip.ClipGroupName, StringComparison.InvariantCultureIgnoreCase));
                    }

                    clip.ClipGroupName = clpGrp.Name;
                }

                // An unknown order type is recorded and cleared to null. The second lookup then
                // finds nothing, so the clip is imported without an order type. A known type is
                // rewritten to its stored casing.
                if (string.IsNullOrEmpty(clip.KSKTypeName) is false)
                {
                    var t = container.OrderTypes.Find(t => t.Name.Equals(clip.KSKTypeName, StringComparison.InvariantCultureIgnoreCase));
                    if (t is null)
                    {
                        var message = $"Clip {clip.Name} has a invalid order type assigned, which is: {clip.KSKTypeName}";
                        importedInfos.IncrementCount(message);
                        Logger.Log(LogLevels.Warn, message);
                        Logger.Log(LogLevels.Warn, exceptionMask);
                        clip.KSKTypeName = null;
                    }

                    var type = container.OrderTypes.Find(t => t.Name.Equals(clip.KSKTypeName, StringComparison.InvariantCultureIgnoreCase));
                    clip.KSKTypeName = type?.Name;
                }

                // Duplicates are detected by name and board together, ignoring case, so the same
                // clip name on two different boards gives two clips. IncrementImported below is
                // reached only after an actual add.
                if (container.Clips.Contains(c => c.Name.Equals(clip.Name, StringComparison.InvariantCultureIgnoreCase) && c.Board.Equals(clip.Board, StringComparison.InvariantCultureIgnoreCase)) is false)
                {
                    container.DoOperation(c => c.Clips.Add(clip));
                }
                else
                {
                    var message = $"Clip {clip.Name} is already existent in Datacontext!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message);
                    continue;
                }

                importedInfos.IncrementImported();
            }
            catch (Exception ex)
            {
                importedInfos.IncrementCount(ex);
                Logger.Log(LogLevels.Error, ex);
            }
        }
        return importedInfos;
    }

    /// <summary>
    /// Expects the columns id, clip name, LED and sort index, plus an optional variant list
    /// separated by '|'. Each accepted entry becomes one ClipToTest per known variant.
    /// </summary>
    public static ConcurrentBag<ImportedInformation> ImportClipsToTest(string path, MasterDataContainer container)
    {
        var importedInfos = new ConcurrentBag<ImportedInformation>();

        if (File.Exists(path) is false)
        {
            var fileInfo = new ImportedInformation("File for ClipsToTest import not found!", path);
            importedInfos.Add(fileInfo);
            return importedInfos;
        }

        var commentToken = "#";
        var separators = new string[] { ImportSeparators.ClipToTestSeparator };
        var localResult = new ConcurrentBag<ImportClipToTest>();

        Parallel.ForEach(File.ReadLines(path), (line, state, index) =>
        {
            // Unlike ImportClips, each per-line record here carries the file path.
            var importedInfo = new ImportedInformation("Import Clips: Beginning..", path);

            if (line.StartsWith(commentToken))
            {
                return;
            }

            importedInfos.Add(importedInfo);
            var tuple = line.Split(separators, StringSplitOptions.None);

            try
            {
                if (tuple.Length < 4)
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Insufficient information";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                var idStr = tuple[0];
                var clipName = tuple[1];
                var clipLed = tuple[2];
                var sortIndex = tuple[3];
                // A missing variant column becomes an empty string, which yields an empty variant
                // list.
                var variantStr = tuple.Length > 4 ? tuple[4] : string.Empty;

                if (string.IsNullOrEmpty(idStr))
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Id of clip is empty";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                if (string.IsNullOrEmpty(clipName))
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Name of clip is empty";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                if (string.IsNullOrEmpty(clipLed))
                {
                    var message = $"File path: [{path}] | Line {index + 1}: Clip led is empty";
                    importedInfo.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message, LogDestination.Backend);
                    return;
                }

                var variantNames = new List<string>();

                if (!string.IsNullOrEmpty(variantStr))
                {
                    // Empty pieces are dropped, so "A||B|" gives the two names A and B.
                    var variants = variantStr.Split('|', StringSplitOptions.RemoveEmptyEntries);
                    variantNames.AddRange(variants);
                }

                // int.Parse throws on a non-numeric LED. The catch below only logs the error, so
                // that line's record gets neither a message nor an imported count.
                localResult.Add(new ImportClipToTest(int.Parse(clipLed), idStr, clipName, sortIndex, variantNames));
                importedInfo.IncrementImported();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Backend);
            }
        });

        if (importedInfos.Any() is false)
        {
            if (localResult.IsEmpty)
            {
                var message = $"No clip was imported! | file path: [{path}]";
                importedInfos.IncrementCount(message);
                Logger.Log(LogLevels.Warn, message);
                return importedInfos;
            }
        }

        if (localResult.IsEmpty)
        {
            var message = $"Cannot import clips! | file path: [{path}]";
            importedInfos.IncrementCount(message);
            Logger.Log(LogLevels.Warn, message);
            return importedInfos;
        }

        // Runs sequentially. The finally block below calls IncrementImported for every entry,
        // including those rejected by continue and those that threw.
        foreach (var clipToTest in localResult)
        {
            var exceptionMask = $"Can't add ClipToTest '({clipToTest.ID}) {clipToTest.ClipName}' to datacontainer! | file path: {path}";

            try
            {
                // The clip is matched by name only, ignoring case, and the first match wins, even
                // when several boards hold a clip of that name.
                var clip = container.Clips.Find(c => c.Name.Equals(clipToTest.ClipName, StringComparison.InvariantCultureIgnoreCase));

                if (clip is null)
                {
                    var message = $"Clip {clipToTest.ClipName} has no corresponding clip assigned!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message);
                    continue;
                }

                if (clip.IsReferenceClip)
                {
                    var message = $"Clip {clipToTest.ClipName} is a clip defined as a reference clip!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message);
                    continue;
                }

                // The entry's board title must match a container board regardless of case; the
                // stored title then replaces the entry's spelling.
                if (string.IsNullOrEmpty(clipToTest.Board))
                {
                    var message = $"Clip {clipToTest.ClipName} has no corresponding board assigned!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message); 
                    continue;
                }

                var board = container.Boards.Find(b => b.Title.Equals(clipToTest.Board, StringComparison.InvariantCultureIgnoreCase));
                if (board is null)
                {
                    var message = $"Clip {clipToTest.ClipName} has a assigned board which cannot be found in datacontext!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message);
                    continue;
                }

                clipToTest.Board = board.Title;

                // A zero or negative LED rejects the entry. A positive one goes on to be checked
                // against the LEDs of all container clips.
                if (clipToTest.ClipLed <= 0)
                {
                    var message = $"Clip {clip.Name} has a invalid LED assigned!";
                    importedInfos.IncrementCount(message);
                    Logger.Log(LogLevels.Warn, message);
                    Logger.Log(LogLevels.Warn, exceptionMask);
                    continue;
                }

                if (clipToTest.ClipLed != default!)
                {
                    // The LED is looked up across every clip, not only the named one. If no clip
                    // uses it, a message is recorded, the LED is set to -1, and the variants are
                    // still added with that value.
                    var clp = container.Clips.Find(c => c.LED == clipToTest.ClipLed);
                    if (clp is null)
                    {
                        var message = $"Ledvalue{Environment.NewLine}{clipToTest.ClipName}{Environment.NewLine}| {clipToTest.ClipLed}{Environment.NewLine}of clip to test cannot be found in datacontext!";
                        importedInfos.IncrementCount(message);
                        Logger.Log(LogLevels.Warn, message);
                        Logger.Log(LogLevels.Warn, exceptionMask);
                        clipToTest.ClipLed = -1;
                    }
                }

                // Each known variant produces its own ClipToTest, while empty or unknown names are
                // skipped. For example, the names A and X with only A in the container give one
                // ClipToTest for A and a message for X. An entry with no variants adds nothing.
                foreach (var varName in clipToTest.VariantNames)
                {
                    if (string.IsNullOrEmpty(varName))
                    {
                        continue;
                    }

                    var variant = container.Variants.Find(v => v.Name.Equals(varName, StringComparison.InvariantCultureIgnoreCase));
                    if (variant is null)
                    {
                        var message = $"Variant with name:{Environment.NewLine}{varName}{Environment.NewLine}|";
                        importedInfos.IncrementCount(message);
                        Logger.Log(LogLevels.Warn, message);
                        Logger.Log(LogLevels.Warn, exceptionMask);
                        continue;
                    }

                    var toAdd = new ClipToTest(clipToTest.ID,clipToTest.ClipName, variant.Name, clipToTest.SortIndex, clipToTest.ClipLed, clipToTest.Board);
                    container.DoOperation(c => c.ClipsToTest.Add(toAdd));
                }
            }
            catch (Exception ex)
            {
                importedInfos.IncrementCount(ex);
                Logger.Log(LogLevels.Error, ex);
            }
            finally
            {
                importedInfos.IncrementImported();
            }
        }
        return importedInfos;
    }

    /// <summary>
    /// Each non-comment line is taken whole as a board title, with no field splitting. A null
    /// boards argument disables the duplicate check.
    /// </summary>
    public static ConcurrentBag<ImportedInformation> ImportBoards(string path, IEnumerable<Board> boards)
    {
        var importedInfos = new ConcurrentBag<ImportedInformation>();
        var localResult = new ConcurrentBag<Board>();

        if (File.Exists(path) is false)
        {
            var fileInfo = new ImportedInformation("File for board import not found!", path);
            importedInfos.Add(fileInfo);
            return importedInfos;
        }

        var commentToken = "#";

        Parallel.ForEach(File.ReadLines(path), (line, state, index) =>
        {
            if (line.StartsWith(commentToken))
            {
                return;
            }

            // One record per data line, without the file path.
            importedInfos.Add(new ImportedInformation("Import Boards: Beginning.."));

            try
            {
                if (boards is not null)
                {
                    // A title is compared only against the passed-in boards, ignoring case. A
                    // match is recorded as already existent and produces no Board.
                    if (boards.Any(b => b.Title.Equals(line, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        var message = $"Board with name: [{line}] is already existent in datacontainer!";
                        importedInfos.IncrementCount(message);
                        Logger.Log(LogLevels.Warn, message);
                        return;
                    }
                }

                var board = new Board(line);
                localResult.Add(board);
            }
            catch (Exception ex)
            {
                importedInfos.IncrementCount(ex);
                Logger.Log(LogLevels.Error, ex);
            }
        });

        // The bag is empty only when the file has no lines or only comment lines; in that case,
        // with no boards collected, a "No board was imported" message is added.
        if (importedInfos.Any() is false)
        {
            if (localResult.IsEmpty)
            {
                var message = $"No board was imported! | file path: [{path}]";
                importedInfos.IncrementCount(message);
                Logger.Log(LogLevels.Warn, message);
                return importedInfos;
            }
        }

        return importedInfos;
    }
}
