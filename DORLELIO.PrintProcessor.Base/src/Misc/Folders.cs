/*
 * Shared folder name values; both are public static and writable.
 */
namespace DORLELIO.PrintProcessor.Base.Misc
{
    public static class Folders
    {
        public static string _TEMPLATEFOLDERNAME = "Templates";
        public static string _TEMPFOLDERNAME = "Temp";
    }
}
