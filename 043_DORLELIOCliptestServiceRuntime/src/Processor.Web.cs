using System.Diagnostics;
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
}
