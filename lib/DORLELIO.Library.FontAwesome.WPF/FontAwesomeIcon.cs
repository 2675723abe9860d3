// The maker's FontAwesome library (missing from the first commit), written from its callers: the icons they name.
// Each value is the icon's code point in the Font Awesome font, so icon numbers cast to and from it.
namespace DORLELIO.Library.FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        None = 0,
        Times = 0xF00D,
        Plus = 0xF067,
        Save = 0xF0C7,
        Bolt = 0xF0E7,
        FileTextOutline = 0xF0F6,
        TrashAlt = 0xF2ED,
        SyncAlt = 0xF2F1,
        MapMarkerAlt = 0xF3C5
    }

    public enum FontAwesomeStyle
    {
        Solid,
        Regular
    }
}
