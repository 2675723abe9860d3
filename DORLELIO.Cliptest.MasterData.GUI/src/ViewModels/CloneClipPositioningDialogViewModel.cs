using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>Chooses the board the clip positions of Source are copied to; StrictFilter also matches address and KSK type.</summary>
    public class CloneClipPositioningDialogViewModel : DialogViewModelBase
    {
        public CloneClipPositioningDialogViewModel(Board source, IEnumerable<Board> destinations)
        {
            Source = source;
            Destinations = destinations.ToList();
        }

        public Board Source { get; }
        public List<Board> Destinations { get; }
        public Board Destination { get; set; }
        public bool StrictFilter { get; set; }
    }
}
