/*
 * Writes the LED numbers that have no configured clip to a text file, one line per LED, then
 * optionally deletes the oldest files with the same extension. The file name and each line come
 * from patterns in the settings, filled in from a table of bookmarks (order, operator, board,
 * canceled flag). If the target file already exists, a local timestamp is added to the name
 * instead of overwriting. Every failure is logged to the production server and reported as false
 * rather than thrown.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using System.Text;

namespace DORLELIO.Cliptest.Base.DataTypes;

public class UnconfiguredClipsRequest
{
    public string? Order { get; set; }
    public string? Board { get; set; }
    public ICollection<int>? UnconfiguredLeds { get; set; }
    public ReadyStartTestEventArgs? ReadyStartTestEventArgs { get; set; }

    /// <summary>
    /// Returns true only when the file was written and any pruning finished; null arguments and any
    /// exception give false.
    /// </summary>
    public static bool WriteUnconfiguredClipsFile(UnconfiguredClipsSettings settings,
        UnconfiguredClipsRequest unconfiguredClipsRequest, string username, bool canceled)
    {
        var result = false;

        try
        {
            if (settings == null)
            {
                Logger.Log(LogLevels.Error, "'unconfiguredClipSettings' has a null value",
                    LogDestination.ProductionServer);
                return false;
            }

            if (unconfiguredClipsRequest == null)
            {
                Logger.Log(LogLevels.Error, "'unconfiguredClipsRequest' has a null value",
                    LogDestination.ProductionServer);
                return false;
            }

            // The same bookmark table is used for the file name and for every line, so both can
            // show order, operator, board and the YES/NO canceled flag.
            var sourceDict = new Dictionary<PrintingBookmarks, string>
            {
                { PrintingBookmarks.Order, unconfiguredClipsRequest.Order! },
                { PrintingBookmarks.Operator, username },
                { PrintingBookmarks.Board, unconfiguredClipsRequest.Board! },
                { PrintingBookmarks.Canceled, canceled ? "YES" : "NO" }
            };

            var fileName = Helper.ReplaceBookmarks(settings.FileNamePattern!, sourceDict)!;

            Logger.Log(LogLevels.Info, $"Saving '{fileName}' with {unconfiguredClipsRequest.UnconfiguredLeds!.Count} unconfigured clips", LogDestination.ProductionServer);

            var filePath = Path.Combine(settings.FilePath!, fileName);
            if (File.Exists(filePath))
            {
                Logger.Log(LogLevels.Warn, $"{filePath} already exists. Clips will be appended with date and time", LogDestination.ProductionServer);
                // For example, an existing "clips.txt" becomes "clips_yyyyMMdd_HHmmss.txt" filled
                // with the current local time; the new name is not checked again.
                fileName = Path.GetFileNameWithoutExtension(fileName) + $"_{DateTime.Now:yyyyMMdd_HHmmss}" + Path.GetExtension(fileName);
                filePath = Path.Combine(settings.FilePath!, fileName);
            }

            var text = new StringBuilder();
            foreach (var led in unconfiguredClipsRequest.UnconfiguredLeds!)
            {
                string linePattern;
                // An empty or missing line pattern falls back to "<led>", so each line is just the
                // LED number.
                if (!string.IsNullOrEmpty(settings.LinePattern))
                    linePattern = settings.LinePattern!;
                else
                    // default pattern
                    linePattern = "<led>";

                var fileLine = Helper.ReplaceBookmarks(linePattern, sourceDict)!;
                // Bookmarks are filled first and the "<led>" token last; with pattern "<led>" and
                // LED 12 the line is "12".
                fileLine = fileLine.Replace("<led>", $"{led}");

                text.AppendLine(fileLine);
            }

            // save file
            File.WriteAllText(filePath, text.ToString());

            // delete exceeding files
            if (settings.MaxFiles > 0)
            {
                // Pruning runs only when MaxFiles is above zero, and the count includes the file
                // just written; with MaxFiles 5 and 7 matching files, the 2 with the oldest
                // creation times are deleted.
                var extension = new FileInfo(filePath).Extension;
                var fileCount = Directory.EnumerateFiles(settings.FilePath!, $"*{extension}").Count();
                if (fileCount > settings.MaxFiles)
                {
                    Logger.Log(LogLevels.Info, $"{fileCount - settings.MaxFiles} files exceed the limit of {extension} files in '{settings.FilePath}'",
                        LogDestination.ProductionServer);

                    // The query is lazy, so the directory is enumerated again when the loop below
                    // runs.
                    var filesToDeleteCount = Directory.EnumerateFiles(settings.FilePath!, $"*{extension}")
                        .Select((f) => new FileInfo(f))
                        .OrderBy((fi) => fi.CreationTime)
                        .Take(fileCount - settings.MaxFiles);

                    try
                    {
                        foreach(var file in  filesToDeleteCount )
                        {
                            Logger.Log(LogLevels.Trace, $"Deleting {file.FullName}",
                                LogDestination.ProductionServer);
                            File.Delete(file.FullName);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Error, ex,
                            LogDestination.ProductionServer);
                        // A failed delete returns false even though the new file has already been
                        // saved.
                        return false;
                    }

                }
            }
            result = true;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.ProductionServer);
            result = false;
        }


        return result;
    }
}
