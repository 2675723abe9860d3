using System.Diagnostics;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime;

// members the web pages (047) call
public partial class Processor
{
    /// <summary>
    /// The newest entries of the Windows Application event log written by the Cliptest service (source name with "Cliptest").
    /// Where there is no event log (not Windows) the list is empty.
    /// </summary>
    public Task<IEnumerable<EventLogEntry>> GetLatestCliptestEventLogs(int count) => Task.Run<IEnumerable<EventLogEntry>>(() =>
    {
        try
        {
            using var log = new EventLog("Application");
            return log.Entries.Cast<EventLogEntry>().Where(e => e.Source.Contains("Cliptest")).Reverse().Take(count).ToList();
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Warn, ex);
            return new List<EventLogEntry>();
        }
    });

    /// <summary>
    /// Restores the newest master-data backup (Backup_*.xml, written by CreateMasterDataBackup) of the message's folder.
    /// </summary>
    public ResultMessage RestoreMasterDataBackup(BackupMessage message)
    {
        var file = string.IsNullOrEmpty(message?.Directory) || !Directory.Exists(message.Directory) ? null
            : Directory.GetFiles(message.Directory, "Backup_*.xml").OrderBy(f => File.GetLastWriteTimeUtc(f)).LastOrDefault();
        if (file == null || _masterdataProcessor == null)
            return new ResultMessage(ResultCode.Error, "No backup found");
        var result = _masterdataProcessor.RestoreConfigurationBackup(Helper.Deserialize<ConfigurationBackup>(System.Xml.Linq.XElement.Load(file)));
        return new ResultMessage(result.Result, result.Message);
    }
}
