/*
 * Shared, writable file extension value, stored without a leading dot.
 */
using DORLELIO.PrintProcessor.Base;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    public static class Files
    {
        public static string _TFORMERLABELFILEEXTENTION = "tff";
    }
}
