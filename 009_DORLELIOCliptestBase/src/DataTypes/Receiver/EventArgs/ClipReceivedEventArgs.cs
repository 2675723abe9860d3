using System.Collections.Generic;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver.EventArgs
{
    public partial class ClipReceivedEventArgs : System.EventArgs
    {
        private List<ClipStatus> _clips;

        public List<ClipStatus> Clips
        {
            get { return _clips; }
            set { _clips = value; }
        }

        public ClipReceivedEventArgs(IEnumerable<ClipStatus> clips)
            : this()
        {
            // This runs after this(), and AddRange appends to the list Clips already holds. It
            // throws if clips is null.
            Clips.AddRange(clips);
        }
    }
}
