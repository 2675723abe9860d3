/*
 * Writes the critical events of a test into a text file. CriticalEventsFileSettings holds the on
 * switch, the folder, the file name and line patterns, and a limit on the number of files.
 * WriteCriticalEventsFile fills a bookmark dictionary from the test, renders one line per event
 * through Helper.ReplaceBookmarks, writes the file and then deletes the oldest files above the
 * limit. Any exception along the way is logged, and the method returns false.
 */
using System.Text;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs
{
    /// <summary>
    /// File of the critical events of a test: where, named and written how, and how many are kept.
    /// </summary>
    [Serializable]
    public partial class CriticalEventsFileSettings : Library.Settings.SettingsBase
    {
        [Setting(false)]
        public bool Enabled { get; set; }
        [Setting("")]
        public string FilePath { get; set; }
        [Setting("")]
        public string FileNamePattern { get; set; }
        [Setting("")]
        public string LinePattern { get; set; }
        [Setting(0)]
        public int MaxFiles { get; set; }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class CriticalEvent
    {
        /// <summary>
        /// Writes one line per critical event of the test (bookmarks of the test and the event in the patterns);
        /// true when disabled or written, false (logged) on failure.
        /// </summary>
        public static bool WriteCriticalEventsFile(CriticalEventsFileSettings settings, Test test)
        {
            // Null or disabled settings count as success, so callers can treat true as "nothing
            // left to do".
            if (settings == null || !settings.Enabled)
            {
                return true;
            }
            try
            {
                // Bookmarks at test level are set once; the order bookmark prefers the KSK name
                // and uses OrderNumber when the KSK or its name is null.
                var values = new Dictionary<PrintingBookmarks, string>
                {
                    { PrintingBookmarks.Order, test.KSK?.Name ?? test.OrderNumber }, { PrintingBookmarks.Board, test.Board?.Title },
                    { PrintingBookmarks.Workplace, test.Workplace }, { PrintingBookmarks.Operator, test.Operator },
                    { PrintingBookmarks.ID, test.Id.ToString() }
                };
                var text = new StringBuilder();
                // Each event overwrites the same event keys in the dictionary, so a line sees only
                // its own event. After the loop the dictionary still holds the last event's
                // values, which the file name pattern can then use. With no events the file is
                // written empty, and the event keys are absent.
                foreach (var ce in test.CriticalEvents)
                {
                    values[PrintingBookmarks.CriticalEventClipAddress] = ce.Clip?.Address;
                    values[PrintingBookmarks.CriticalEventClipLED] = $"{ce.Clip?.LED}";
                    values[PrintingBookmarks.CriticalEventClipDescription] = ce.Clip?.Description;
                    values[PrintingBookmarks.CriticalEventComment] = ce.Comment;
                    values[PrintingBookmarks.CriticalEventIsAcknowledged] = $"{ce.IsAcknowledged}";
                    // An empty LinePattern falls back to a line containing only the clip LED
                    // bookmark.
                    text.AppendLine(Helper.ReplaceBookmarks(string.IsNullOrEmpty(settings.LinePattern) ? "[CriticalEventClipLED]" : settings.LinePattern, values));
                }
                // Creates the folder if it is missing, so the write below does not fail because
                // the folder does not exist.
                Directory.CreateDirectory(settings.FilePath);
                File.WriteAllText(Path.Combine(settings.FilePath, Helper.ReplaceBookmarks(settings.FileNamePattern, values)), text.ToString());
                if (settings.MaxFiles > 0)
                {
                    // Keeps the newest MaxFiles files by creation time and counts every file in
                    // the folder, not only those written here. For example, MaxFiles 3 with 5
                    // files deletes the 2 oldest. MaxFiles 0 or below keeps all files.
                    foreach (var file in new DirectoryInfo(settings.FilePath).GetFiles().OrderByDescending(f => f.CreationTime).Skip(settings.MaxFiles))
                    {
                        file.Delete();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Failures while rendering, writing or deleting end here; files that were already
                // written or deleted stay that way.
                Logger.Log(LogLevels.Error, ex, LogDestination.ProductionServer);
                return false;
            }
        }
    }
}
