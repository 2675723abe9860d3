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
