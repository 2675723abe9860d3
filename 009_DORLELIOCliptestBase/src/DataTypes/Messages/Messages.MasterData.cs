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
