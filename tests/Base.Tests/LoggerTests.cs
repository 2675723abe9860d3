/*
 * Checks that the static Logger applies its level: a Warn threshold drops the Info entry and keeps
 * the Error entry and the exception. It also checks which file each destination lands in and that
 * LogMessageAdded is raised only for written entries.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;

namespace Cliptest.Tests;

/// <summary>
/// Logger is shared static state, so this collection runs apart from the other tests.
/// </summary>
[CollectionDefinition(nameof(LoggerTests), DisableParallelization = true)]
[Collection(nameof(LoggerTests))]
public class LoggerTests
{
    [Fact]
    public void EntriesAtOrAboveTheLevelGoToTheDestinationFileAndTheEvent()
    {
        var dir = Directory.CreateTempSubdirectory("log").FullName;
        var added = new List<LogMessage>();
        EventHandler<LogMessageEventArgs> handler = (_, e) => added.Add(e.LogMessage);
        Logger.LogMessageAdded += handler;
        try
        {
            Logger.SetLogPath(dir);
            Logger.SetLogLevel(LogLevels.Warn);
            Logger.Log(LogLevels.Info, "not written", LogDestination.Backend);
            // An entry sent to the Database destination is expected in Backend.log, formatted as
            // "|ERROR|" followed by the filled-in text.
            Logger.Log(LogLevels.Error, "written {0}", "once", LogDestination.Database);
            Logger.Log(exception: new InvalidOperationException("boom"), logDestination: LogDestination.File);

            var backendLog = File.ReadAllText(Path.Combine(dir, "Backend.log"));
            Assert.Contains("|ERROR|written once", backendLog);
            Assert.DoesNotContain("not written", backendLog);
            Assert.Contains("boom", File.ReadAllText(Path.Combine(dir, "Default.log")));
            // The dropped Info entry raises no event.
            Assert.Equal(new[] { "written once", "boom" }, added.Select(m => m.Message));
            Assert.Empty(Logger.AllLoggersInConfigFile());
        }
        finally
        {
            Logger.LogMessageAdded -= handler;
            // The level and path are reset because the folder is deleted next, and other tests use
            // the same static logger.
            Logger.SetLogLevel(LogLevels.Info);
            Logger.SetLogPath(Path.Combine(Path.GetTempPath(), "DORLELIO.Cliptest", "Log"));
            Directory.Delete(dir, true);
        }
    }
}
