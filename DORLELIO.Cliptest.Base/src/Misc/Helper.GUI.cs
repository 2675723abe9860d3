// Written for the build (missing from the first commit): helpers the GUIs (002, 044) call.
namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        public static void OpenFolderInExplorer(string path) => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = path, UseShellExecute = true });

        /// <summary>
        /// Address of the service's client interface (SignalR hub host), e.g. http://127.0.0.1:50183.
        /// </summary>
        public static string GetHttpUri(string host, int port) => $"http://{host}:{port}";
    }
}
