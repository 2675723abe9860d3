/*
 * Carries a list of ClipStatus entries to event handlers; every constructor chains to the
 * parameterless one, which creates an empty list before a single clip or a sequence of clips is
 * added.
 */
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Base.Events
{
    public partial class ClipReceivedEventArgs : System.EventArgs
    {
        private List<ClipStatus> _clips;

        public List<ClipStatus> Clips
        {
            get { return _clips; }
            set { _clips = value; }
        }

        public ClipReceivedEventArgs() => _clips = new List<ClipStatus>();

        public ClipReceivedEventArgs(ClipStatus clip) : this() => Clips.Add(clip);

        public ClipReceivedEventArgs(IEnumerable<ClipStatus> clips)
            : this()
        {
            Clips.AddRange(clips);
        }
    }
}
