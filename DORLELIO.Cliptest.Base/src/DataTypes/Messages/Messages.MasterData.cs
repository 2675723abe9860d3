using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>Start/stop of clip pressing while teaching (MasterData editor, 039): the press limits of its settings.</summary>
    public partial class ClipTeachingMessage
    {
        public ClipTeachingMessage()
        {
        }

        public ClipTeachingMessage(MessageType type) : base(type)
        {
        }

        public ClipTeachingMessage(MessageType type, int minPressCount, double minPressDuration, double maxPressDuration, double pressCountTimeout) : base(type)
        {
            MinPressCount = minPressCount;
            MinPressDuration = minPressDuration;
            MaxPressDuration = maxPressDuration;
            PressCountTimeout = pressCountTimeout;
        }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>Clips compare by their id: 0 only for the same clip (the clip exchange wizard, 039).</summary>
    public partial class Clip : IComparable<Clip>
    {
        public int CompareTo(Clip other) => other == null ? 1 : Id.CompareTo(other.Id);
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class BoardPositioningMessage
    {
        /// <summary>Asks for the board's positioning (its image); 039's clip positioning page.</summary>
        public BoardPositioningMessage(Board board)
        {
            Board = board;
        }
    }

    public partial class DataContainer
    {
        /// <summary>Parameters of client-local actions (039's board properties export/import: [0] is the file); not sent.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<KeyValuePair<string, object>> Parameters { get; set; }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class ScannerMessage
    {
        /// <summary>When the scan was decoded (039's clip exchange shows the last scan's time).</summary>
        public DateTime TimeStamp { get; set; } = DateTime.Now;
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Row and column keys of 039's matrix layout: equal by value, ordered like CompareTo, stepped by one
    /// ("9" to "10", "A" to "B"), within MinValue ("1") and MaxValue ("99").
    /// </summary>
    public partial class SortableString
    {
        public static SortableString MinValue { get; } = new SortableString("1");

        public static SortableString MaxValue { get; } = new SortableString("99");

        public static SortableString Increment(SortableString key) => Step(key, 1);

        public static SortableString operator ++(SortableString key) => Step(key, 1);

        public SortableString() { }

        public static SortableString Decrement(SortableString key) => Step(key, -1);

        private static SortableString Step(SortableString key, int step) =>
            int.TryParse(key.Value, out int number) ? new SortableString((number + step).ToString())
                : new SortableString(key.Value.Substring(0, key.Value.Length - 1) + (char)(key.Value[key.Value.Length - 1] + step));

        public static bool operator <(SortableString left, SortableString right) => left.CompareTo(right) < 0;

        public static bool operator >(SortableString left, SortableString right) => left.CompareTo(right) > 0;

        public override bool Equals(object obj) => obj is SortableString other && Value == other.Value;

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }
}
