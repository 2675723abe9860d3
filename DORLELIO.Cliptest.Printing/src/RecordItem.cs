/*
 * One named value, serialized as a V element with the bookmark in a Name attribute and the value
 * as element text.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Printing
{
    [Serializable]
    [XmlRoot(ElementName = "V")]
    public class RecordItem
    {
        [XmlAttribute("Name")]
        public string? Bookmark { get; set; }

        [XmlText]
        public string? Value { get; set; }

        public RecordItem() { }

        /// <summary>
        /// PrintingBookmarksMethods works out the value text from the bookmark and the test;
        /// Bookmark holds the enum member's name.
        /// </summary>
        public RecordItem(PrintingBookmarks bookmark, Test test)
        {
            Bookmark = $"{bookmark}";
            Value = PrintingBookmarksMethods.GetValue(bookmark, test);
        }

        public RecordItem(PrintingBookmarks bookmark, DateTime timeStamp)
        {
            Bookmark = $"{bookmark}";
            Value = PrintingBookmarksMethods.GetValue(bookmark, timeStamp);
        }

        public RecordItem(string bookmark, string value)
        {
            Bookmark = bookmark;
            Value = value;
        }

        /// <summary>
        /// Used for enum bookmarks with ready-made text, such as the TestArea entries in PSData;
        /// the enum's name becomes Bookmark.
        /// </summary>
        public RecordItem(Enum bookmark, string value) : this($"{bookmark}", value) { }
    }
}
