// Written for the build (missing from the first commit): the style members the GUIs' style view models (010) store.
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    public partial class RowStyle
    {
        public double FontSize { get; set; } = 14;
        public string FontName { get; set; } = "Segoe UI";
        public double Diameter { get; set; } = 20;
        public double Opacity { get; set; } = 1;
        public ImageLayoutContentType ImageLayoutContentType { get; set; } = ImageLayoutContentType.Led;
    }

    public partial class AlertStyle
    {
        public string Foreground { get; set; } = "White";
        public string Background { get; set; } = "Red";
        public double FontSize { get; set; } = 20;
        public string FontName { get; set; } = "Segoe UI";
        public int Width { get; set; } = 400;
        public int Height { get; set; } = 150;
        public int Position { get; set; }
    }
}
