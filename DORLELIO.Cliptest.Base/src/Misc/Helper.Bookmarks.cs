using System.Text.RegularExpressions;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        /// <summary>
        /// Replaces each bookmark "[Name]" in the text by its value from the scan container; other text stays.
        /// </summary>
        public static string ReplacePrintingBookmarks(string text, ClientScanContainer scanContainer, string workplace = null, string format = "")
        {
            return Regex.Replace(text ?? string.Empty, @"\[(\w+)\]", m => Enum.TryParse<PrintingBookmarks>(m.Groups[1].Value, out var bookmark) ? bookmark.GetValue(scanContainer, workplace) : m.Value);
        }

        /// <summary>
        /// Replaces each bookmark "[Name]" in the text by its value from the clip, the scanner message or else the test.
        /// </summary>
        public static string ReplacePrintingBookmarks(string text, Test test = null, ScannerMessage scannerMessage = null, Clip clip = null, string format = "")
        {
            return Regex.Replace(text ?? string.Empty, @"\[(\w+)\]", m => !Enum.TryParse<PrintingBookmarks>(m.Groups[1].Value, out var bookmark) ? m.Value
                : clip != null && PrintingBookmarksMethods.GetClipBookmarks().Contains(bookmark) ? bookmark.GetValue(clip, format)
                : scannerMessage != null && PrintingBookmarksMethods.GetScannerMessageBookmarks().Contains(bookmark) ? bookmark.GetValue(scannerMessage, format)
                : test != null ? bookmark.GetValue(test, format) : bookmark.GetValue(DateTime.Now, format));
        }
    }
}
