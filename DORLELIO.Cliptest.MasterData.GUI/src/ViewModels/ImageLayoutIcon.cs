using DORLELIO.Library.FontAwesome.WPF;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>An icon a clip can show on the board image; Number is what a clip stores as IconNumber.</summary>
    public class ImageLayoutIcon
    {
        public int Number { get; set; }
        public FontAwesomeIcon Icon => (FontAwesomeIcon)Number;
    }
}
