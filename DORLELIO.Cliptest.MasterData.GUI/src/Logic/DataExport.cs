using System.IO;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>Writing a clip exchange back into the master data files (Settings.SynchronizeMasterDataFiles).</summary>
    public static class DataExport
    {
        /// <summary>The pin status files in the folder can be opened for writing; otherwise error names the first that cannot.</summary>
        public static bool CanFilesBeModifiedForClipExchange(Clip clip, string folder, out string error)
        {
            error = null;
            try
            {
                foreach (var file in Directory.GetFiles(folder, "*.csv"))
                {
                    using (File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
