using System.Text.RegularExpressions;

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        /// <summary>A clip address as the receivers report it: eight hex digits (4 bytes), e.g. "0A1B2C3D".</summary>
        public static bool IsTextValidClipAddress(string text) => text != null && Regex.IsMatch(text, "^[0-9A-Fa-f]{8}$");
    }
}
